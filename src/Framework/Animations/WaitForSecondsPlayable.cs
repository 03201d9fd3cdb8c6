/*
 * Timeline clip behaviour that pauses the director the first time the clip plays. It then asks
 * Scheduler.Wait to call ContinuePlayback after Seconds, and that call resumes the director.
 */
namespace com.fenvito.blackbox.Framework.Animations
{
    using com.fenvito.blackbox.Framework.Utils;

    using UnityEngine;
    using UnityEngine.Playables;
    using UnityEngine.Timeline;
    using Playable = UnityEngine.Playables.Playable;
    using PlayableExtensions = UnityEngine.Playables.PlayableExtensions;
    using FrameData = UnityEngine.Playables.FrameData;

    public class WaitForSecondsPlayable : BasicPlayableBehaviour
    {
        [SerializeField, HideInInspector] private PlayableDirector _playableDirector;

        /// <summary>
        /// Never reset in this class, so the wait happens only on the first play; replays do not
        /// pause again.
        /// </summary>
        private bool _executed;

        public float Seconds;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            _playableDirector = owner.GetComponent<PlayableDirector>();
            return base.CreatePlayable(graph, owner);
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            base.OnBehaviourPlay(playable, info);
            if (!_executed)
            {
                _playableDirector.Pause();
                Scheduler.Wait(Seconds, ContinuePlayback);
            }

            _executed = true;
        }

        private void ContinuePlayback()
        {
            // Nothing to unsubscribe here; the scheduled callback is only requested once.
            _playableDirector.Resume();
        }
    }
}
