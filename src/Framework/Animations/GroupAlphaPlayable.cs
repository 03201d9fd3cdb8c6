/*
 * Timeline clip behaviour that fades a CanvasGroup's alpha from StartValue to EndValue over the
 * clip. The target is resolved and its alpha saved when the graph starts. PrepareFrame sets the
 * alpha from the clip's progress each frame. A pause snaps the alpha to the nearer end value, and
 * stopping the graph restores the saved alpha.
 */
namespace com.fenvito.blackbox.Framework.Animations
{
    using Extensions;
    using UnityEngine;
    using UnityEngine.Playables;
    using UnityEngine.Timeline;
    using Playable = UnityEngine.Playables.Playable;
    using PlayableExtensions = UnityEngine.Playables.PlayableExtensions;
    using FrameData = UnityEngine.Playables.FrameData;

    public class GroupAlphaPlayable : BasicPlayableBehaviour
    {
        private CanvasGroup _target;
        private float _originalValue;
        /// <summary>
        /// Marks that a play is in progress, so the snap on pause happens once per play.
        /// </summary>
        private bool _isPlaying;

        public ExposedReference<CanvasGroup> Target;
        public float StartValue;
        public float EndValue = 1.0f;

        public override void OnGraphStart(Playable playable)
        {
            base.OnGraphStart(playable);
            _target = Target.Resolve(playable.GetGraph().GetResolver());
            // Captured before the first PrepareFrame, so this is the group's alpha from before the
            // clip.
            _originalValue = _target.alpha;
        }

        public override void OnGraphStop(Playable playable)
        {
            base.OnGraphStop(playable);
            _target.alpha = _originalValue;
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            base.OnBehaviourPlay(playable, info);
            _isPlaying = true;
        }

        public override void OnBehaviourPause(Playable playable, FrameData info)
        {
            base.OnBehaviourPause(playable, info);
            if (_isPlaying)
            {
                // Time over duration. For example, a pause at 0.3 s in a 2 s clip gives 0.15,
                // which is below 0.5, so the alpha becomes StartValue.
                var playbackValue = (float)(playable.GetTime() / playable.GetDuration());
                _target.alpha = playbackValue < 0.5f ? StartValue : EndValue;
                _isPlaying = false;
            }
        }

        public override void PrepareFrame(Playable playable, FrameData info)
        {
            base.PrepareFrame(playable, info);
            var playbackValue = (float)(playable.GetTime() / playable.GetDuration());
            // Lerp clamps progress, so a local time past the duration still gives exactly
            // EndValue.
            _target.alpha = Mathf.Lerp(StartValue, EndValue, playbackValue);
        }
    }
}
