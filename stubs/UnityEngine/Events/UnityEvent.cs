// Stand-in for the engine's UnityEvent: listeners added in code (none are copied with a prefab) and
// the persistent calls that a scene or prefab binds, as {"calls": [{"target": "#Path", "method": "Name"}]}.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;

        /// <summary>Calls the method on the target, or on the first component of the target's object that has it.</summary>
        internal void Invoke()
        {
            var gameObject = (target as Component)?.gameObject ?? target as GameObject;
            var candidates = gameObject ? gameObject.GetComponents<Component>() : new[] { target };
            foreach (var candidate in candidates)
            {
                var info = candidate ? candidate.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null) : null;
                if (info != null)
                {
                    info.Invoke(candidate, null);
                    return;
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> _listeners;
        public List<PersistentCall> calls = new List<PersistentCall>();

        public void AddListener(UnityAction call) => (_listeners ??= new List<UnityAction>()).Add(call);
        public void RemoveAllListeners() => _listeners?.Clear();

        public void Invoke()
        {
            foreach (var call in calls.ToArray())
            {
                call.Invoke();
            }
            if (_listeners == null)
            {
                return;
            }
            foreach (var listener in _listeners.ToArray())
            {
                listener();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized] private List<UnityAction<T0>> _listeners;

        public void AddListener(UnityAction<T0> call) => (_listeners ??= new List<UnityAction<T0>>()).Add(call);
        public void RemoveListener(UnityAction<T0> call) => _listeners?.Remove(call);

        public void Invoke(T0 arg0)
        {
            if (_listeners == null)
            {
                return;
            }
            foreach (var listener in _listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}
