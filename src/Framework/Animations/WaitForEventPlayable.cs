/*
 * Timeline clip behaviour that pauses the director the first time the clip plays and resumes it
 * when EventName is dispatched through TimelineEvents, for example by TimelineEventDispatcher or
 * by TextTypingEffectPlayable.
 */
namespace com.fenvito.blackbox.Framework.Animations
{
    using UnityEngine;
    using UnityEngine.Playables;
    using UnityEngine.Timeline;
    using Playable = UnityEngine.Playables.Playable;
    using PlayableExtensions = UnityEngine.Playables.PlayableExtensions;
    using FrameData = UnityEngine.Playables.FrameData;

    public class WaitForEventPlayable : BasicPlayableBehaviour
    {
        [SerializeField, HideInInspector] private PlayableDirector _playableDirector;

        /// <summary>
        /// Never reset in this class, so the director is paused only once per behaviour instance;
        /// later plays of the clip pass straight through.
        /// </summary>
        private bool _executed;

        public string EventName;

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
                TimelineEvents.Subscribe(EventName, ContinuePlayback);
            }

            _executed = true;
        }

        private void ContinuePlayback()
        {
            _playableDirector.Resume();
            // Unsubscribing here keeps later dispatches of the same name from resuming the
            // director again.
            TimelineEvents.Unsubscribe(EventName, ContinuePlayback);
        }
    }
}
