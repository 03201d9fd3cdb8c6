// Stand-in for the engine's UnityEvent: listeners added in code (none are copied with a prefab).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> _listeners;

        public void AddListener(UnityAction call) => (_listeners ??= new List<UnityAction>()).Add(call);
        public void RemoveListener(UnityAction call) => _listeners?.Remove(call);
        public void RemoveAllListeners() => _listeners?.Clear();

        public void Invoke()
        {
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
        public void RemoveAllListeners() => _listeners?.Clear();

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
