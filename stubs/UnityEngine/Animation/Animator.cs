// Stand-in for the engine's Animator, AnimatorStateInfo and StateMachineBehaviour. Nothing animates:
// the animator keeps its parameters and its current state. Its states (UnityEngine.StandIn.AnimatorState,
// set by a prefab) may name a length, the state that follows and the behaviours that hear their enter
// and exit; Play(name) or a trigger of a state's name enters that state.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>A MonoBehaviour here only so that the player loop sends it Update.</summary>
    public class Animator : MonoBehaviour
    {
        [SerializeField] private float _speed = 1f;
        [SerializeField] private List<AnimatorState> _states = new List<AnimatorState>();

        [NonSerialized] private readonly Dictionary<int, object> _parameters = new Dictionary<int, object>();
        [NonSerialized] private readonly List<int> _triggers = new List<int>();
        [NonSerialized] private StateMachineBehaviour[][] _behaviours;
        [NonSerialized] private string _state;
        [NonSerialized] private float _stateTime;

        public static int StringToHash(string name) => Shader.PropertyToID(name);

        public void SetBool(string name, bool value) => _parameters[StringToHash(name)] = value;
        public bool GetBool(string name) => _parameters.TryGetValue(StringToHash(name), out var value) && value is bool b && b;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        /// <summary>A trigger stays set until a state of its name takes it, on the animator's next update.</summary>
        public void SetTrigger(int id)
        {
            _parameters[id] = true;
            if (!_triggers.Contains(id))
            {
                _triggers.Add(id);
            }
        }

        public void Play(string stateName) => Enter(stateName);

        /// <summary>This animator's own copies of its states' behaviours of type T.</summary>
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour => Behaviours.SelectMany(b => b).OfType<T>().ToArray();

        private StateMachineBehaviour[][] Behaviours =>
            _behaviours ?? (_behaviours = _states.Select(s => (s.behaviours ?? new List<StateMachineBehaviour>()).Where(b => b != null).Select(Instantiate).ToArray()).ToArray());

        private AnimatorState Find(string name) => name == null ? null : _states.FirstOrDefault(s => s.name == name);

        private void Enter(string name)
        {
            var previous = Find(_state);
            _state = name;
            _stateTime = 0f;
            if (previous != null)
            {
                foreach (var behaviour in Behaviours[_states.IndexOf(previous)])
                {
                    behaviour.OnStateExit(this, new AnimatorStateInfo(), 0);
                }
            }
            var next = Find(name);
            if (next != null && _state == name)
            {
                foreach (var behaviour in Behaviours[_states.IndexOf(next)])
                {
                    behaviour.OnStateEnter(this, new AnimatorStateInfo(), 0);
                }
            }
        }

        private void Update()
        {
            if (_state == null && _states.Count > 0)
            {
                Enter(_states[0].name);
            }
            foreach (var trigger in _triggers.ToArray())
            {
                var target = _states.FirstOrDefault(s => StringToHash(s.name) == trigger);
                if (target != null)
                {
                    _triggers.Remove(trigger);
                    _parameters[trigger] = false;
                    Enter(target.name);
                }
            }
            var current = Find(_state);
            if (current != null && current.length > 0f)
            {
                _stateTime += Time.deltaTime * _speed;
                if (_stateTime >= current.length && !string.IsNullOrEmpty(current.next))
                {
                    Enter(current.next);
                }
            }
        }
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>A state of an Animator's controller, as a prefab gives it.</summary>
    [Serializable]
    public class AnimatorState
    {
        public string name;
        /// <summary>Seconds the state plays; 0 holds it until another is entered.</summary>
        public float length;
        /// <summary>The state entered once length has played; none holds the last frame.</summary>
        public string next;
        /// <summary>Behaviour assets ("@path"); each animator gets its own copies.</summary>
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
    }
}
