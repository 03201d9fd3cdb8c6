/*
 * Timeline clip behaviour that starts a TextTypingEffect the first time the clip plays. When the
 * typing finishes, it dispatches the "TextTypingFinished" event through TimelineEvents, so a
 * WaitForEventPlayable waiting on that name resumes the director. The Finished handler is removed
 * when the playable is destroyed.
 */
namespace com.fenvito.blackbox.Framework.Animations
{
    using com.fenvito.blackbox.Gameplay.Hints;
    using UnityEngine;
    using UnityEngine.Playables;
    using UnityEngine.Timeline;
    using Playable = UnityEngine.Playables.Playable;
    using PlayableExtensions = UnityEngine.Playables.PlayableExtensions;
    using FrameData = UnityEngine.Playables.FrameData;

    public class TextTypingEffectPlayable : BasicPlayableBehaviour
    {
        private TextTypingEffect _target;
        /// <summary>
        /// Never reset in this class, so replaying or seeking back into the clip neither restarts
        /// the typing nor subscribes the handler a second time.
        /// </summary>
        private bool _executed;

        public ExposedReference<TextTypingEffect> Target;

        public override void OnGraphStart(Playable playable)
        {
            base.OnGraphStart(playable);
            _target = Target.Resolve(playable.GetGraph().GetResolver());
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            base.OnBehaviourPlay(playable, info);
            if (!_executed)
            {
                _target.Finished += OnTargetTypingFinished;
                _target.Apply();
            }

            _executed = true;
        }

        private void OnTargetTypingFinished()
        {
            TimelineEvents.Dispatch("TextTypingFinished");
        }

        public override void OnPlayableDestroy(Playable playable)
        {
            base.OnPlayableDestroy(playable);
            // Removes the handler so the target no longer calls into this behaviour once its
            // playable is gone.
            _target.Finished -= OnTargetTypingFinished;
        }
    }
}
