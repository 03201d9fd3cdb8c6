// Stand-in for the engine's Playables: Playable, PlayableGraph, FrameData, the behaviour and asset
// interfaces, ExposedReference and PlayableDirector. A director plays its asset's playable graph: its
// time advances by Time.deltaTime each Update, and the root behaviour hears PrepareFrame (a
// timeline's root passes it on to its clips, see Timeline.cs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public interface IExposedPropertyTable
    {
        Object GetReferenceValue(string id, out bool idValid);
    }

    /// <summary>A reference to a scene object, found through the director's table by name, else defaultValue.</summary>
    [Serializable]
    public struct ExposedReference<T> where T : Object
    {
        public string exposedName;
        public Object defaultValue;

        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null && !string.IsNullOrEmpty(exposedName))
            {
                var value = resolver.GetReferenceValue(exposedName, out bool valid);
                if (valid)
                {
                    // Unity returns the stored object only when it is a T; here a component of
                    // another type yields its object's T component instead.
                    return Of(value);
                }
            }
            return Of(defaultValue);
        }

        /// <summary>The object itself, or its T component when it names a game object's Transform (a path in a prefab).</summary>
        private static T Of(Object value) =>
            value as T ?? (typeof(Component).IsAssignableFrom(typeof(T)) ? (value as Component)?.GetComponent(typeof(T)) as T : null);
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    /// <summary>
    /// Empty in this stub; Unity's FrameData carries the frame's delta time and weight.
    /// </summary>
    public struct FrameData { }

    /// <summary>
    /// Has no ProcessFrame callback, which Unity's interface declares.
    /// </summary>
    public interface IPlayableBehaviour
    {
        void OnGraphStart(Playable playable);
        void OnGraphStop(Playable playable);
        void OnPlayableDestroy(Playable playable);
        void OnBehaviourPlay(Playable playable, FrameData info);
        void OnBehaviourPause(Playable playable, FrameData info);
        void PrepareFrame(Playable playable, FrameData info);
    }

    public interface IPlayableAsset
    {
        Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
    {
        /// <summary>
        /// 0 here, where Unity's default is infinite, so a director whose asset keeps it reaches
        /// its duration and stops on its first Update.
        /// </summary>
        public virtual double duration => 0d;
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    internal sealed class PlayableData
    {
        public PlayableGraph graph;
        public IPlayableBehaviour behaviour;
        public double time;
        public double duration = double.MaxValue;
        public PlayState state;
        public bool destroyed;
    }

    public struct Playable
    {
        internal readonly PlayableData data;

        /// <summary>A playable in the graph, driven by behaviour.</summary>
        internal Playable(PlayableGraph graph, IPlayableBehaviour behaviour)
        {
            data = new PlayableData { graph = graph, behaviour = behaviour };
            graph.data?.playables.Add(this);
        }

        internal IPlayableBehaviour behaviour => data?.behaviour;
        public bool IsValid() => data != null && !data.destroyed;
    }

    public static class PlayableExtensions
    {
        public static double GetTime(this Playable playable) => playable.data?.time ?? 0d;
        public static void SetTime(this Playable playable, double value)
        {
            if (playable.data != null)
            {
                playable.data.time = value;
            }
        }

        public static double GetDuration(this Playable playable) => playable.data?.duration ?? 0d;
        public static void SetDuration(this Playable playable, double value)
        {
            if (playable.data != null)
            {
                playable.data.duration = value;
            }
        }

        public static PlayState GetPlayState(this Playable playable) => playable.data?.state ?? PlayState.Paused;
        internal static void SetPlayState(this Playable playable, PlayState value) => playable.data.state = value;
        public static PlayableGraph GetGraph(this Playable playable) => playable.data?.graph ?? default;
    }

    internal sealed class GraphData
    {
        public IExposedPropertyTable resolver;
        public readonly List<Playable> playables = new List<Playable>();
        public bool destroyed;
    }

    public struct PlayableGraph
    {
        internal readonly GraphData data;

        private PlayableGraph(GraphData data) => this.data = data;

        public static PlayableGraph Create() => new PlayableGraph(new GraphData());

        public bool IsValid() => data != null && !data.destroyed;
        public IExposedPropertyTable GetResolver() => data?.resolver;
        public void SetResolver(IExposedPropertyTable resolver) => data.resolver = resolver;

        /// <summary>Destroys the graph: each playable hears OnPlayableDestroy.</summary>
        public void Destroy()
        {
            if (!IsValid())
            {
                return;
            }
            data.destroyed = true;
            foreach (var playable in data.playables.ToArray())
            {
                playable.behaviour?.OnPlayableDestroy(playable);
                playable.data.destroyed = true;
            }
        }
    }

    /// <summary>
    /// Plays playableAsset: Play builds the graph (the root hears OnGraphStart), each Update adds
    /// Time.deltaTime to time and evaluates, and reaching duration stops it (OnGraphStop, then
    /// OnPlayableDestroy). Pause and Resume only hold and release the clock. A MonoBehaviour here only
    /// so that the player loop sends it Update. Scene references for ExposedReference are kept by name.
    /// </summary>
    public class PlayableDirector : MonoBehaviour, IExposedPropertyTable
    {
        [SerializeField] private PlayableAsset _playableAsset;
        [SerializeField] private bool _playOnAwake = true;
        [SerializeField] private double _initialTime;
        [SerializeField] private List<string> _referenceNames = new List<string>();
        [SerializeField] private List<Object> _referenceValues = new List<Object>();

        [NonSerialized] private PlayableGraph _graph;
        [NonSerialized] private Playable _root;
        [NonSerialized] private double _time;
        [NonSerialized] private PlayState _state;

        public double time { get => _time; set => _time = value; }
        public double duration => _playableAsset != null ? _playableAsset.duration : 0d;

        public void Play()
        {
            if (!_graph.IsValid())
            {
                _time = _initialTime;
                Build();
            }
            _state = _graph.IsValid() ? PlayState.Playing : PlayState.Paused;
        }

        public void Pause() => _state = PlayState.Paused;

        public void Resume()
        {
            if (_graph.IsValid())
            {
                _state = PlayState.Playing;
            }
        }

        public void Stop()
        {
            _state = PlayState.Paused;
            if (_graph.IsValid())
            {
                var graph = _graph;
                _root.behaviour?.OnGraphStop(_root);
                graph.Destroy();
                _time = _initialTime;
            }
        }

        private void Build()
        {
            if (_playableAsset == null)
            {
                return;
            }
            _graph = PlayableGraph.Create();
            _graph.SetResolver(this);
            _root = _playableAsset.CreatePlayable(_graph, gameObject);
            _root.behaviour?.OnGraphStart(_root);
        }

        private void Step()
        {
            var root = _root;
            if (!root.IsValid())
            {
                return;
            }
            root.SetTime(_time);
            root.behaviour?.PrepareFrame(root, new FrameData());
            if (root.IsValid() && _state == PlayState.Playing && _time >= duration)
            {
                Stop();
            }
        }

        private void Awake()
        {
            if (_playOnAwake && _playableAsset != null)
            {
                Play();
            }
        }

        private void Update()
        {
            if (_state == PlayState.Playing)
            {
                _time += Time.deltaTime;
                Step();
            }
        }

        private void OnDestroy() => Stop();

        /// <summary>
        /// Names and values are paired by index from the serialized lists only; this stub has no
        /// SetReferenceValue or ClearReferenceValue, which Unity's director offers.
        /// </summary>
        public Object GetReferenceValue(string id, out bool idValid)
        {
            int index = _referenceNames.IndexOf(id);
            idValid = index >= 0;
            return idValid ? _referenceValues[index] : null;
        }
    }
}
