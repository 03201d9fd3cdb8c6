/*
 * Timeline clip behaviour that can be cut short. While the clip is playing it listens for
 * SkipEvent, and when the event is dispatched the director jumps to the clip's end. Each play
 * subscribes and each pause unsubscribes, so a skip outside the clip does nothing.
 */
namespace com.fenvito.blackbox.Framework.Animations
{
    using System;
    using UnityEngine;
    using UnityEngine.Playables;
    using UnityEngine.Timeline;
    using Playable = UnityEngine.Playables.Playable;
    using PlayableExtensions = UnityEngine.Playables.PlayableExtensions;
    using FrameData = UnityEngine.Playables.FrameData;

    public class TimelineSkipable : BasicPlayableBehaviour
    {
        [SerializeField, HideInInspector] private PlayableDirector _playableDirector;

        private double _exitTime;

        public string SkipEvent = string.Empty;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            _playableDirector = owner.GetComponent<PlayableDirector>();
            return base.CreatePlayable(graph, owner);
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            base.OnBehaviourPlay(playable, info);
            // Adds the time left in the clip to the director's current time. For example, director
            // at 5 s, clip duration 3 s and local time 1 s gives an exit at 7 s.
            _exitTime = _playableDirector.time + (playable.GetDuration() - playable.GetTime());
            TimelineEvents.Subscribe(SkipEvent, Skip);
        }

        public override void OnBehaviourPause(Playable playable, FrameData info)
        {
            base.OnBehaviourPause(playable, info);
            // After Skip has already unsubscribed, this call finds nothing to remove, and
            // List.Remove simply returns false.
            TimelineEvents.Unsubscribe(SkipEvent, Skip);
        }

        private void Skip()
        {
            _playableDirector.time = _exitTime;
            TimelineEvents.Unsubscribe(SkipEvent, Skip);
        }
    }
}
