/*
 * Drives one hint card. Init fills the text from the hint's localization term, picks gold or
 * regular sprites for the background, locked background and lock icon, and shows the locked
 * overlay unless the hint is already revealed. Reveal later plays a typing effect, hides the
 * overlay and marks the card revealed. The hint index comes from the inspector and is exposed
 * read-only.
 */
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Gameplay.Challenges;
using com.fenvito.blackbox.Localization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.Hints
{
    [RequireComponent(typeof(Button))]
    public class HintCard : MonoBehaviour
    {
        [SerializeField] private int _hintIndex;
        [SerializeField] private Text _hintText;
        [SerializeField] private TextTypingEffect _textTypingEffect;
        [SerializeField] private Image _background;
        [SerializeField] private Image _lockedBackground;
        [SerializeField] private Image _lock;
        [SerializeField] private GameObject _lockedState;
        
        [Space]
        [SerializeField] private Sprite _regularHintBackground;
        [SerializeField] private Sprite _regularLock;

        [SerializeField] private Sprite _goldHintBackground;
        [SerializeField] private Sprite _goldLock;
        
        public int HintIndex => _hintIndex;
        public HintType HintType { get; private set; }
        public bool IsRevealed { get; private set; }

        public void Init(Hint hint, bool isRevealed)
        {
            _hintText.text = LocalizationManager.Instance.GetString(hint.Term);
            HintType = hint.Type;
            IsRevealed = isRevealed;

            // Only the Gold type gets the gold sprites; every other HintType falls through to the
            // regular ones. Both background images always get the same sprite.
            if (hint.Type == HintType.Gold)
            {
                _background.sprite = _goldHintBackground;
                _lockedBackground.sprite = _goldHintBackground;
                _lock.sprite = _goldLock;
            }
            else
            {
                _background.sprite = _regularHintBackground;
                _lockedBackground.sprite = _regularHintBackground;
                _lock.sprite = _regularLock;
            }

            _lockedState.SetActive(!isRevealed);
        }

        /// <summary>
        /// The text is not fetched here, so Init must have run first for the typing effect to have
        /// content.
        /// </summary>
        public void Reveal()
        {
            _textTypingEffect.Apply();
            _lockedState.SetActive(false);
            IsRevealed = true;
        }
    }
}
