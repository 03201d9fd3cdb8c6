/*
 * A timeline behaviour that fades a bound Graphic's alpha across a clip, from the alpha it had
 * when the clip began to a target chosen by Effect. The target is resolved once when the graph
 * starts; its alpha is saved then and put back when the graph stops. Play, pause and every
 * prepared frame recompute the alpha from the clip's normalized time.
 */
using com.fenvito.blackbox.Framework.Extensions;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.Tutorial
{
    public class TutorialTimelineText : BasicPlayableBehaviour
    {
        public ExposedReference<Graphic> Target;
        public EffectType Effect;

        private Graphic _target;
        private float _originalValue;
        private float _startingAlpha;

        public enum EffectType
        {
            Appearence,
            Dim,
            Hide
        }

        public override void OnGraphStart(Playable playable)
        {
            base.OnGraphStart(playable);
            _target = Target.Resolve(playable.GetGraph().GetResolver());
            if (_target != null)
            {
                _originalValue = _target.color.a;
            }
        }

        public override void OnGraphStop(Playable playable)
        {
            base.OnGraphStop(playable);
            if (_target != null)
            {
                _target.color = _target.color.WithAlpha(_originalValue);
            }
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            base.OnBehaviourPlay(playable, info);
            if (_target != null)
            {
                // Taking the starting alpha at clip start lets a Dim clip fade from wherever an
                // earlier clip left the graphic.
                _startingAlpha = _target.color.a;
            }
            UpdateAlpha(playable);
        }

        public override void OnBehaviourPause(Playable playable, FrameData info)
        {
            base.OnBehaviourPause(playable, info);
            UpdateAlpha(playable);
        }

        public override void PrepareFrame(Playable playable, FrameData info)
        {
            base.PrepareFrame(playable, info);
            UpdateAlpha(playable);
        }

        private void UpdateAlpha(Playable playable)
        {
            if (_target == null) return;
            
            var value = 1f;
            switch (Effect)
            {
                case EffectType.Appearence:
                    value = 1f;
                    break;
                case EffectType.Dim:
                    value = 0.7f;
                    break;
                case EffectType.Hide:
                    value = 0f;
                    break;
            }
            
            // Normalized time runs from 0 to 1 across the clip; halfway through a Dim clip that
            // starts at alpha 1 gives Lerp(1, 0.7, 0.5) = 0.85.
            var normTime = (float)(playable.GetTime() / playable.GetDuration());
            _target.color = _target.color.WithAlpha(Mathf.Lerp(_startingAlpha, value, normTime));
        }
    }
}
