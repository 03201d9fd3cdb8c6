// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// ScriptableObject. Lifecycle messages are sent by UnityEngine.StandIn.Runtime.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private readonly int _id = ++_nextId;
        [NonSerialized] private string _name;

        public virtual string name { get => _name ?? string.Empty; set => _name = value; }

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            // Any destroyed object counts as null here, so two distinct destroyed objects compare
            // equal. Unity compares two non-null references by reference, so the same pair gives
            // false there.
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && destroyed);
        public override int GetHashCode() => _id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj, float t = 0f) => Runtime.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => Runtime.DestroyNow(obj);
        /// <summary>
        /// This body is empty. In Unity the target's root GameObject survives the next scene load,
        /// but this stub does nothing with the target.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Instantiate(original, parent, worldPositionStays);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            var clone = (T)Cloner.Instantiate(original, parent, false);
            var t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            if (t != null)
            {
                t.SetPositionAndRotation(position, rotation);
            }
            return clone;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => Runtime.FindObjects(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Runtime.FindObjects(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => Runtime.FindObjects(type).ToArray();
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfValue = true;
        /// <summary>A prefab loaded by Resources: never live, so no lifecycle message reaches it.</summary>
        [NonSerialized] internal bool isAsset;
        [NonSerialized] private Transform _transform;

        /// <summary>
        /// Any string is accepted as a tag here. Unity throws when a tag that is not defined in the
        /// project is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _transform = new Transform();
            Attach(_transform);
            Runtime.Register(this);
            foreach (var type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform => _transform;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);
        internal bool IsLive => !isAsset && !destroyed && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            bool wasLive = IsLive;
            activeSelfValue = value;
            if (!wasLive && IsLive)
            {
                Runtime.Activate(this);
            }
            else if (wasLive && !IsLive)
            {
                Runtime.Deactivate(this);
            }
        }

        public bool CompareTag(string value) => tag == value;

        internal void Attach(Component component)
        {
            component.gameObjectValue = this;
            components.Add(component);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(Transform) || _transform is RectTransform)
                {
                    return _transform;
                }
                var rect = new RectTransform();
                rect.CopyFrom(_transform);
                components[components.IndexOf(_transform)] = rect;
                rect.gameObjectValue = this;
                _transform = rect;
                return rect;
            }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var required in new[] { require.m_Type0, require.m_Type1 })
                {
                    if (required != null && GetComponent(required) == null && !required.IsAbstract)
                    {
                        AddComponent(required);
                    }
                }
            }
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (IsLive)
            {
                Runtime.Wake(component);
            }
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                yield break;
            }
            yield return this;
            foreach (var child in _transform.children.ToArray())
            {
                foreach (var go in child.gameObject.SelfAndDescendants(includeInactive))
                {
                    yield return go;
                }
            }
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

        public T GetComponentInParent<T>() => GetComponentsInParent<T>().FirstOrDefault();

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            for (var t = _transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    found.AddRange(t.gameObject.GetComponents<T>());
                }
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectValue;

        public GameObject gameObject => gameObjectValue;
        public Transform transform => gameObjectValue?.transform;
        public override string name { get => gameObjectValue?.name; set => gameObjectValue.name = value; }
        public bool CompareTag(string value) => gameObjectValue.CompareTag(value);

        public T GetComponent<T>() => gameObjectValue.GetComponent<T>();
        public Component GetComponent(Type type) => gameObjectValue.GetComponent(type);
        public T[] GetComponents<T>() => gameObjectValue.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObjectValue.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObjectValue.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObjectValue.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [NonSerialized] private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (gameObjectValue != null && gameObjectValue.IsLive)
                {
                    Runtime.Send(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObjectValue != null && gameObjectValue.IsLive && !destroyed;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Runtime.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => Runtime.StopCoroutine(this, routine);
        public void Invoke(string methodName, float time) => Runtime.Invoke(this, methodName, time);
    }

    public class ScriptableObject : Object { }
}
