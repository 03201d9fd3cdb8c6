// Stand-in for the engine's Android Java bridge. The "device" is UnityEngine.StandIn.Device: a call
// answers what the host last set for that Java class, method and arguments; proxies and runnables
// handed to Java are kept so the host can fire them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            // Creates no Java object in this stub, unlike Unity, which instantiates the Java class
            // through JNI; the call is only recorded on Device.
            Device.Record(className, "<init>", args);
        }

        public void Call(string methodName, params object[] args) => Device.Call<object>(className, methodName, args, true);
        public T Call<T>(string methodName, params object[] args) => Device.Call<T>(className, methodName, args, false);
        public void CallStatic(string methodName, params object[] args) => Device.Call<object>(className, methodName, args, true);
        public T CallStatic<T>(string methodName, params object[] args) => Device.Call<T>(className, methodName, args, false);
        /// <summary>
        /// Answers whatever the host set for a call of that name with no arguments, where Unity
        /// reads the static Java field.
        /// </summary>
        public T GetStatic<T>(string fieldName) => Device.Call<T>(className, fieldName, new object[0], false);
        /// <summary>
        /// Does nothing here; Unity's Dispose releases the Java reference.
        /// </summary>
        public virtual void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterfaceName;

        public AndroidJavaProxy(string javaInterface) => javaInterfaceName = javaInterface;

        /// <summary>Runs the C# method that stands for the Java interface's method.</summary>
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            var method = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length)
                ?? throw new MissingMethodException(GetType().Name, methodName);
            var parameters = method.GetParameters();
            method.Invoke(this, args.Select((a, i) => Device.Convert(a, parameters[i].ParameterType)).ToArray());
            // Always null in this stub, so the C# method's return value never reaches the caller,
            // where Unity hands it back to Java.
            return null;
        }
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>The phone behind the Java bridge, as the host sets it.</summary>
    public static class Device
    {
        private static readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        private static readonly List<(string key, object callback)> Callbacks = new List<(string, object)>();

        /// <summary>Every call that reached the device, as "class.method(args)".</summary>
        public static readonly List<string> Calls = new List<string>();

        /// <summary>When set, each call that returns nothing is printed, so a run shows it.</summary>
        public static bool Echo;

        private static string Key(string className, string method, object[] args) =>
            args.Length == 0 ? className + " " + method : className + " " + method + " " + string.Join(" ", args.Select(Format));

        private static string Format(object arg)
        {
            switch (arg)
            {
                case null: return "null";
                case AndroidJavaProxy proxy: return proxy.javaInterfaceName;
                case AndroidJavaObject javaObject: return javaObject.className;
                case AndroidJavaRunnable _: return "runnable";
                case string s: return s;
                case System.Collections.IEnumerable list: return string.Join(",", list.Cast<object>().Select(Format));
                default: return System.Convert.ToString(arg, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>Sets what the Java class answers to method (with these arguments, or to any when none are given).</summary>
        public static void Set(string className, string method, object[] args, object value) => Values[Key(className, method, args)] = value;

        internal static void Record(string className, string method, object[] args)
        {
            var call = className + "." + method + "(" + string.Join(", ", args.Select(Format)) + ")";
            Calls.Add(call);
            foreach (var arg in args)
            {
                if (arg is AndroidJavaRunnable || arg is AndroidJavaProxy)
                {
                    Callbacks.Add((className + " " + method, arg));
                }
            }
        }

        /// <summary>
        /// Stands in for Unity's JNI call. A void call is only recorded. A call with a result
        /// answers the host's value for these arguments, else the value for no arguments. Failing
        /// both, it gives a fresh AndroidJavaObject named class.method when one is asked for, else
        /// default.
        /// </summary>
        internal static T Call<T>(string className, string method, object[] args, bool isVoid)
        {
            Record(className, method, args);
            if (isVoid)
            {
                if (Echo)
                {
                    Console.WriteLine("java: " + Calls[Calls.Count - 1]);
                }
                return default(T);
            }
            if (Values.TryGetValue(Key(className, method, args), out var value) || Values.TryGetValue(Key(className, method, new object[0]), out value))
            {
                return (T)Convert(value, typeof(T));
            }
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(className + "." + method);
            }
            return default(T);
        }

        public static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            var text = Format(value);
            if (type == typeof(AndroidJavaObject))
            {
                return new AndroidJavaObject(text);
            }
            if (type.IsArray)
            {
                var items = text.Length == 0 ? new string[0] : text.Split(',');
                var array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    array.SetValue(Convert(items[i].Trim(), type.GetElementType()), i);
                }
                return array;
            }
            return type.IsEnum ? Enum.Parse(type, text, true) : System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Fires what the game handed to Java: the runnables handed to className's method, or the
        /// proxies of the Java interface className, whose method runs with these arguments.
        /// Returns how many callbacks ran.
        /// </summary>
        public static int Fire(string className, string method, params object[] args)
        {
            int fired = 0;
            var seen = new HashSet<object>();
            foreach (var (key, callback) in Callbacks.ToArray())
            {
                if (!seen.Add(callback))
                {
                    continue;
                }
                if (callback is AndroidJavaRunnable runnable && key == className + " " + method)
                {
                    runnable();
                    fired++;
                }
                else if (callback is AndroidJavaProxy proxy && proxy.javaInterfaceName == className)
                {
                    proxy.Invoke(method, args);
                    fired++;
                }
            }
            return fired;
        }
    }
}
