// Stand-in for the engine's player loop: lifecycle messages, frames with a fixed time step,
// coroutines, Invoke and deferred Destroy. The host drives it through Runtime.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class Runtime
    {
        /// <summary>
        /// Every frame advances time by this fixed step, whereas in Unity deltaTime follows the
        /// real time each frame took.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        private static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<Component> Awoken = new List<Component>();
        private static readonly HashSet<Component> AwokenSet = new HashSet<Component>();
        private static readonly HashSet<Component> Started = new HashSet<Component>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour owner, string method, float time)> Invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<(Object target, float time)> PendingDestroys = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> Messages = new Dictionary<(Type, string, int), MethodInfo>();
        private static bool _started;

        internal static void Register(GameObject gameObject) => Objects.Add(gameObject);

        /// <summary>Runs the [RuntimeInitializeOnLoadMethod] methods of the loaded assemblies, once.</summary>
        public static void Start()
        {
            if (_started)
            {
                return;
            }
            _started = true;
            // Here all the marked methods run together in one pass, while Unity runs them at
            // separate points of loading according to the attribute's load type.
            var methods = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == typeof(Object).Assembly.GetName().Name))
                .SelectMany(a => SafeTypes(a))
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false));
            foreach (var method in methods)
            {
                Guard(() => method.Invoke(null, null));
            }
        }

        internal static IEnumerable<Type> SafeTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                Debug.LogException(e);
            }
        }

        private static MethodInfo FindMessage(Type type, string name, int argCount = 0)
        {
            if (!Messages.TryGetValue((type, name, argCount), out var method))
            {
                for (var t = type; t != null && method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= argCount);
                }
                Messages[(type, name, argCount)] = method;
            }
            return method;
        }

        /// <summary>Calls a message by name, as the engine does, with the exception logged.</summary>
        public static object Send(Component target, string name, params object[] args)
        {
            var method = FindMessage(target.GetType(), name, args.Length);
            object result = null;
            if (method != null)
            {
                var parameters = method.GetParameters();
                Guard(() => result = method.Invoke(target, parameters.Length == 0 ? null : args.Take(parameters.Length).ToArray()));
            }
            return result;
        }

        /// <summary>Sends a message to every live component, as the engine does for application events.</summary>
        public static void Broadcast(string name, params object[] args)
        {
            foreach (var component in Awoken.ToArray())
            {
                if (component is MonoBehaviour && component.gameObject.IsLive && !component.destroyed)
                {
                    Send(component, name, args);
                }
            }
        }

        internal static void Wake(Component component)
        {
            if (AwokenSet.Add(component))
            {
                Awoken.Add(component);
                Send(component, "Awake");
            }
            if (component is Behaviour behaviour && behaviour.enabled && component.gameObject.IsLive && !component.destroyed)
            {
                Send(component, "OnEnable");
            }
        }

        internal static void Activate(GameObject root)
        {
            foreach (var gameObject in root.SelfAndDescendants(false).ToArray())
            {
                foreach (var component in gameObject.components.ToArray())
                {
                    if (gameObject.IsLive)
                    {
                        Wake(component);
                    }
                }
            }
        }

        internal static void Deactivate(GameObject root)
        {
            foreach (var gameObject in root.SelfAndDescendants(true).ToArray())
            {
                foreach (var component in gameObject.components.ToArray())
                {
                    if (component is MonoBehaviour behaviour)
                    {
                        StopCoroutines(behaviour);
                    }
                    if (component is Behaviour b && b.enabled && AwokenSet.Contains(component) && !WasInactive(gameObject, root))
                    {
                        Send(component, "OnDisable");
                    }
                }
            }
        }

        private static bool WasInactive(GameObject gameObject, GameObject root)
        {
            for (var t = gameObject.transform; t != null && t != root.transform; t = t.parent)
            {
                if (!t.gameObject.activeSelf)
                {
                    return true;
                }
            }
            return false;
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (var gameObject in Objects.ToArray())
            {
                if (gameObject.destroyed || gameObject.isAsset || !gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(gameObject))
                {
                    yield return gameObject;
                }
                foreach (var component in gameObject.components)
                {
                    if (type.IsInstanceOfType(component) && !component.destroyed)
                    {
                        yield return component;
                    }
                }
            }
        }

        /// <summary>Every live root object, for the host's listing.</summary>
        public static IEnumerable<GameObject> Roots => Objects.Where(o => !o.destroyed && !o.isAsset && o.transform.parent == null).ToArray();

        internal static void Destroy(Object target, float delay)
        {
            // Assets are queued here like scene objects, but Unity refuses to destroy an asset and
            // logs an error.
            if (!ReferenceEquals(target, null))
            {
                PendingDestroys.Add((target, Time.time + delay));
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (ReferenceEquals(target, null) || target.destroyed)
            {
                return;
            }
            if (target is GameObject gameObject)
            {
                if (gameObject.IsLive)
                {
                    Deactivate(gameObject);
                }
                foreach (var go in gameObject.SelfAndDescendants(true).ToArray())
                {
                    foreach (var component in go.components.ToArray())
                    {
                        DestroyComponent(component, false);
                    }
                    go.destroyed = true;
                }
                gameObject.transform.parentValue?.children.Remove(gameObject.transform);
                Objects.RemoveAll(o => o.destroyed);
            }
            else if (target is Component component)
            {
                // Unity refuses to destroy a Transform and logs an error, but this stub destroys
                // the Transform's whole game object instead.
                if (component is Transform)
                {
                    DestroyNow(component.gameObject);
                    return;
                }
                DestroyComponent(component, true);
                component.gameObject.components.Remove(component);
            }
            else
            {
                target.destroyed = true;
            }
        }

        private static void DestroyComponent(Component component, bool disable)
        {
            if (component.destroyed)
            {
                return;
            }
            if (component is MonoBehaviour behaviour)
            {
                StopCoroutines(behaviour);
                CancelInvoke(behaviour, null);
            }
            if (disable && component is Behaviour b && b.isActiveAndEnabled)
            {
                Send(component, "OnDisable");
            }
            if (AwokenSet.Remove(component))
            {
                Awoken.Remove(component);
                Send(component, "OnDestroy");
            }
            Started.Remove(component);
            component.destroyed = true;
        }

        /// <summary>Destroys every object; used by the host when a run ends.</summary>
        public static void Clear()
        {
            foreach (var gameObject in Roots)
            {
                DestroyNow(gameObject);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(owner, routine);
            Coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            foreach (var coroutine in Coroutines.Where(c => c.owner == owner && c == routine).ToArray())
            {
                coroutine.Finish();
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var coroutine in Coroutines.Where(c => ReferenceEquals(c.owner, owner)).ToArray())
            {
                coroutine.Finish();
            }
        }

        private static void Step(Coroutine coroutine)
        {
            coroutine.wait = null;
            while (!coroutine.done)
            {
                var top = coroutine.stack.Peek();
                bool moved = false;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    coroutine.Finish();
                    return;
                }
                if (!moved)
                {
                    // Its last step may have stopped it (its object deactivated): the stack is empty then.
                    if (coroutine.done)
                    {
                        return;
                    }
                    coroutine.stack.Pop();
                    if (coroutine.stack.Count == 0)
                    {
                        coroutine.Finish();
                    }
                    continue;
                }
                var yielded = top.Current;
                if (yielded is IEnumerator nested && !(yielded is CustomYieldInstruction))
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                if (yielded is Coroutine other && other.done)
                {
                    continue;
                }
                if (yielded is CustomYieldInstruction custom && !custom.keepWaiting)
                {
                    continue;
                }
                if (yielded is WaitForSeconds seconds)
                {
                    coroutine.resumeTime = Time.time + seconds.seconds;
                }
                coroutine.wait = yielded;
                coroutine.frame = Time.frameCount;
                return;
            }
        }

        private static bool IsReady(Coroutine coroutine, bool endOfFrame)
        {
            switch (coroutine.wait)
            {
                case WaitForEndOfFrame _:
                    return endOfFrame;
                case WaitForSeconds _:
                    return !endOfFrame && Time.time >= coroutine.resumeTime - 0.0001f;
                case CustomYieldInstruction custom:
                    return !endOfFrame && !custom.keepWaiting;
                case Coroutine other:
                    return !endOfFrame && other.done;
                default:
                    return !endOfFrame && coroutine.frame < Time.frameCount;
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var coroutine in Coroutines.ToArray())
            {
                if (!coroutine.done && IsReady(coroutine, endOfFrame))
                {
                    Step(coroutine);
                }
            }
            Coroutines.RemoveAll(c => c.done);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) => Invokes.Add((owner, method, Time.time + delay));
        internal static void CancelInvoke(MonoBehaviour owner, string method) => Invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));

        private static void RunInvokes()
        {
            foreach (var invoke in Invokes.ToArray())
            {
                if (Time.time >= invoke.time - 0.0001f && Invokes.Remove(invoke) && invoke.owner && invoke.owner.gameObject.IsLive)
                {
                    Send(invoke.owner, invoke.method);
                }
            }
        }

        private static void Update(string message)
        {
            foreach (var component in Awoken.ToArray())
            {
                if (component is MonoBehaviour behaviour && behaviour.isActiveAndEnabled)
                {
                    // Start runs only in the Update pass, and FixedUpdate reaches only components
                    // that have started, so a new component misses FixedUpdate in its first frame;
                    // Unity calls Start before a component's first FixedUpdate.
                    if (message == "Update" && Started.Add(component))
                    {
                        if (Send(component, "Start") is IEnumerator routine)
                        {
                            behaviour.StartCoroutine(routine);
                        }
                        if (!behaviour.isActiveAndEnabled)
                        {
                            continue;
                        }
                    }
                    if (Started.Contains(component))
                    {
                        Send(component, message);
                    }
                }
            }
        }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            Time.Advance(FrameTime);
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 0.0001f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Update("FixedUpdate");
            }
            Update("Update");
            RunInvokes();
            ResumeCoroutines(false);
            Update("LateUpdate");
            ResumeCoroutines(true);
            foreach (var pending in PendingDestroys.ToArray())
            {
                if (pending.time <= Time.time + 0.0001f)
                {
                    PendingDestroys.Remove(pending);
                    DestroyNow(pending.target);
                }
            }
        }
    }
}
