// Stand-in for the engine's Timeline: BasicPlayableBehaviour (a clip asset that is its own behaviour),
// TimelineAsset (clips with a start and a duration) and the root playable that plays the clips.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    /// <summary>A clip asset and its behaviour in one; each graph plays its own copy (serialized fields copied).</summary>
    public class BasicPlayableBehaviour : ScriptableObject, IPlayableAsset, IPlayableBehaviour
    {
        public virtual Playable CreatePlayable(PlayableGraph graph, GameObject owner) => new Playable(graph, Instantiate(this));

        public virtual void OnGraphStart(Playable playable) { }
        public virtual void OnGraphStop(Playable playable) { }
        public virtual void OnPlayableDestroy(Playable playable) { }
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void PrepareFrame(Playable playable, FrameData info) { }
    }

    [Serializable]
    public class TimelineClip
    {
        public double start;
        public double duration;
        /// <summary>The clip's asset: an IPlayableAsset such as a BasicPlayableBehaviour.</summary>
        public Object asset;

        public double end => start + duration;
    }

    public class TimelineAsset : PlayableAsset
    {
        public List<TimelineClip> clips = new List<TimelineClip>();

        public override double duration => clips.Count == 0 ? 0d : clips.Max(c => c.end);

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var root = new TimelinePlayable();
            foreach (var clip in clips)
            {
                if (clip.asset is IPlayableAsset asset)
                {
                    var playable = asset.CreatePlayable(graph, owner);
                    playable.SetDuration(clip.duration);
                    root.clips.Add((clip, playable));
                }
            }
            var result = new Playable(graph, root);
            result.SetDuration(duration);
            return result;
        }
    }

    /// <summary>
    /// The timeline's root: at graph start each clip hears OnGraphStart and then, as the engine does,
    /// OnBehaviourPause; each frame a clip whose span holds the time hears OnBehaviourPlay on entry,
    /// then PrepareFrame, and OnBehaviourPause on leaving (its time clamped to its span).
    /// </summary>
    internal sealed class TimelinePlayable : IPlayableBehaviour
    {
        public readonly List<(TimelineClip clip, Playable playable)> clips = new List<(TimelineClip, Playable)>();

        public void OnGraphStart(Playable root)
        {
            foreach (var (_, playable) in clips)
            {
                playable.behaviour?.OnGraphStart(playable);
            }
            foreach (var (_, playable) in clips)
            {
                playable.behaviour?.OnBehaviourPause(playable, new FrameData());
            }
        }

        public void OnGraphStop(Playable root)
        {
            foreach (var (_, playable) in clips)
            {
                if (playable.GetPlayState() == PlayState.Playing)
                {
                    playable.SetPlayState(PlayState.Paused);
                    playable.behaviour?.OnBehaviourPause(playable, new FrameData());
                }
            }
            foreach (var (_, playable) in clips)
            {
                playable.behaviour?.OnGraphStop(playable);
            }
        }

        public void PrepareFrame(Playable root, FrameData info)
        {
            double time = root.GetTime();
            foreach (var (clip, playable) in clips)
            {
                if (!root.IsValid())
                {
                    return;
                }
                bool active = time >= clip.start && time < clip.end;
                playable.SetTime(Math.Max(0d, Math.Min(time - clip.start, clip.duration)));
                if (active && playable.GetPlayState() == PlayState.Paused)
                {
                    playable.SetPlayState(PlayState.Playing);
                    playable.behaviour?.OnBehaviourPlay(playable, info);
                }
                else if (!active && playable.GetPlayState() == PlayState.Playing)
                {
                    playable.SetPlayState(PlayState.Paused);
                    playable.behaviour?.OnBehaviourPause(playable, info);
                }
                if (active && root.IsValid())
                {
                    playable.behaviour?.PrepareFrame(playable, info);
                }
            }
        }

        public void OnPlayableDestroy(Playable playable) { }
        public void OnBehaviourPlay(Playable playable, FrameData info) { }
        public void OnBehaviourPause(Playable playable, FrameData info) { }
    }
}
