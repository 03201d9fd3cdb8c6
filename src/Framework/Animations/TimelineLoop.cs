/*
 * Timeline clip behaviour that repeats its span until ExitEvent is dispatched. On the first play
 * it records the director's time and the end time, and subscribes to the event. Each pause, which
 * happens when the playhead leaves the clip, rewinds the director to that recorded time. The event
 * jumps the director to the recorded end time and unsubscribes.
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

    public class TimelineLoop : BasicPlayableBehaviour
    {
        /// <summary>
        /// Taken from the owning GameObject in CreatePlayable, which runs before any play or pause
        /// callback uses it.
        /// </summary>
        [SerializeField, HideInInspector] private PlayableDirector _playableDirector;

        private bool _subscribedForEvent;
        private double _enterTime;
        private double _exitTime;
        public string ExitEvent = string.Empty;

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            _playableDirector = owner.GetComponent<PlayableDirector>();
            return base.CreatePlayable(graph, owner);
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            base.OnBehaviourPlay(playable, info);
            if (!_subscribedForEvent)
            {
                TimelineEvents.Subscribe(ExitEvent, ExitLoop);
                _subscribedForEvent = true;
                // The loop point is the director's time at first play, and the exit point adds the
                // full clip duration. For example, entering at 10 s with a 2 s clip loops back to
                // 10 s and exits at 12 s.
                _enterTime = _playableDirector.time;
                _exitTime = _enterTime + playable.GetDuration();
            }
        }

        public override void OnBehaviourPause(Playable playable, FrameData info)
        {
            base.OnBehaviourPause(playable, info);
            if (_subscribedForEvent)
            {
                // Rewinding here is what makes the loop: every time the playhead leaves the clip
                // while still subscribed, it goes back to the entry time.
                _playableDirector.time = _enterTime;
            }
        }

        private void ExitLoop()
        {
            // The flag is cleared before the jump, so the pause caused by leaving the clip does
            // not rewind. A later play of the clip subscribes again and records new times.
            _subscribedForEvent = false;
            _playableDirector.time = _exitTime;
            TimelineEvents.Unsubscribe(ExitEvent, ExitLoop);
        }
    }
}
