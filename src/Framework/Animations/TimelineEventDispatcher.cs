/*
 * Timeline clip behaviour that dispatches EventName through TimelineEvents each time the clip
 * begins playing. Loops, skips and waits listening on the same name react to it.
 */
namespace com.fenvito.blackbox.Framework.Animations
{
    using UnityEngine.Timeline;
    using Playable = UnityEngine.Playables.Playable;
    using PlayableExtensions = UnityEngine.Playables.PlayableExtensions;
    using FrameData = UnityEngine.Playables.FrameData;

    public class TimelineEventDispatcher : BasicPlayableBehaviour
    {
        public string EventName;

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            TimelineEvents.Dispatch(EventName);
        }
    }
}
