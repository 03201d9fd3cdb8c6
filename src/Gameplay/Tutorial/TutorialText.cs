/*
 * Fades a UI Text from the Visible and Dimmed flags, which Update checks each frame against its
 * own record of what it last did. The text starts fully transparent. Show and Hide tween to the
 * original colour or to zero alpha, and Dimm tweens once to the original alpha reduced by
 * DimmAlphaDropoff.
 */
using com.fenvito.blackbox.Framework.Extensions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.Tutorial
{
    [RequireComponent(typeof(Text))]
    public class TutorialText : MonoBehaviour {

        public float RevealTime = 1f;
        public float HideTime = 1f;
        public float DimmTime = 1f;
        public float DimmAlphaDropoff = .3f;

        public bool Visible;
        public bool Dimmed;

        private Text _text;
        private Color _initialColor;
        private bool _visible;
        private bool _dimmed;
        private void Awake() {
            _text = GetComponent<Text>();
            _initialColor = _text.color;
            _text.color = _text.color.WithAlpha(0);
        }

        private void Update() {
            if (Visible != _visible) {
                if (Visible) {
                    Show();
                } else {
                    Hide();
                }
            }
            // Dimming applies only while visible, and _dimmed is never reset, so the text can dim
            // only once; clearing Dimmed afterwards starts no new dim.
            if(Visible && Dimmed && !_dimmed){
                Dimm();
            }
        }

        private void Show() {
            _text.DOColor(_initialColor, RevealTime);
            _visible = true;
        }

        private void Hide() {
            _text.DOColor(_initialColor.WithAlpha(0), HideTime);
            _visible = false;
        }

        private void Dimm(){
            // With an original alpha of 1 and a dropoff of 0.3, the target alpha is 1 × (1 − 0.3)
            // = 0.7.
            _text.DOColor(_initialColor.WithAlpha(_initialColor.a * (1 - DimmAlphaDropoff)), DimmTime);
            _dimmed = true;
        }
    }
}
