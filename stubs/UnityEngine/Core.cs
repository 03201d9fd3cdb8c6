// Stand-in for the engine's core services: Time, coroutine yield instructions, Debug, Application,
// Screen, SystemInfo, Handheld and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Read-only at 0.02 here, whereas Unity lets scripts set fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static int frameCount { get; private set; }

        /// <summary>
        /// The clock moves only through these calls. So realtimeSinceStartup counts summed steps
        /// rather than wall time as in Unity, and it always equals unscaledTime.
        /// </summary>
        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            unscaledTime += step;
            realtimeSinceStartup += step;
            time += deltaTime;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeTime;
        internal int frame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Finish()
        {
            done = true;
            stack.Clear();
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) => _predicate = predicate;
        public override bool keepWaiting => !_predicate();
    }

    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        private static void Write(LogType type, string message)
        {
            Console.WriteLine(type == LogType.Log ? message : "[" + type + "] " + message);
        }

        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null");
        /// <summary>
        /// A null warning or error prints as the bare tag here. Unity writes Null for a null
        /// message at every level, as Log does here.
        /// </summary>
        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString());
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message?.ToString());
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.ToString());
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, Android = 11 }

    public enum SystemLanguage
    {
        English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish, ChineseSimplified,
        ChineseTraditional
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        private static string _dataPath;

        /// <summary>
        /// These are fixed values: always Android and never the editor, whatever machine runs the
        /// code. Unity reports the real platform.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;

        /// <summary>The host's data folder: GAME_DATA, else ./data.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_dataPath == null)
                {
                    _dataPath = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA") ?? "data");
                    Directory.CreateDirectory(_dataPath);
                }
                return _dataPath;
            }
        }

        /// <summary>The phone's language; the host may set it.</summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        /// <summary>Device state: the host sets it.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>Only declared as a field type by the game.</summary>
    public class GUIStyle { }

    public static class ScreenCapture
    {
        private static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

        /// <summary>Writes a blank image under the data folder, as the phone writes the screen there.</summary>
        public static void CaptureScreenshot(string filename) =>
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), BlankPng);
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size and density are fixed portrait values, unlike Unity, which reports the
        /// current display.
        /// </summary>
        public static int width { get; } = 1080;
        public static int height { get; } = 1920;
        public static float dpi { get; } = 420f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope { get; } = true;
    }

    public static class Handheld
    {
        public static void Vibrate() => Console.WriteLine("Vibrate");
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class SelectionBase : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenu : Attribute
    {
        public string fileName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) => m_Type1 = requiredComponent2;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute() { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public abstract class PropertyAttribute : Attribute { }

    public sealed class RangeAttribute : PropertyAttribute
    {
        /// <summary>
        /// The bounds are dropped here, while Unity keeps them in the attribute's min and max
        /// fields. The other attribute constructors in this file likewise discard their arguments.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    public sealed class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class SpaceAttribute : PropertyAttribute
    {
        public SpaceAttribute() { }
    }
}
