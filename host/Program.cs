// The start: does the engine's part for the game's scripts. It builds a scene in code, runs the
// player loop and reads commands from standard input, one a line (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using com.fenvito.blackbox.Gameplay.Purchases;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Main checks the single argument, runs Start, then passes each line of standard input to
    /// Command until the input ends or a line says quit, and always finishes with Quit. Start,
    /// Command and Quit are public, so other code can drive the same steps one call at a time.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Maps scene names to builders. "diagnostics" makes a root named Main that holds
        /// com.fenvito.blackbox.Main, with buttons wired to its RaiseVolume, LowerVolume and
        /// SwitchCamera methods. "keys" makes a KeysListener root with no buttons. A key added here
        /// also shows up in the usage message.
        /// </summary>
        private static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>
        {
            { "diagnostics", () => Scene("Main", typeof(com.fenvito.blackbox.Main), "RaiseVolume", "LowerVolume", "SwitchCamera") },
            { "keys", () => Scene("KeysListener", typeof(KeysListener)) },
            { "game", GameScene.Build },
        };

        public static int Main(string[] args)
        {
            // A missing, extra or unknown scene name gives exit code 2, and nothing is built.
            if (args.Length != 1 || !Scenes.ContainsKey(args[0]))
            {
                Console.Error.WriteLine("usage: Host <scene>; scenes: " + string.Join(", ", Scenes.Keys));
                return 2;
            }
            Start(args[0]);
            string line;
            // The loop has no body: Command does the work and returns false only for quit.
            // ReadLine gives null when input runs out, so a piped script without quit still ends
            // through Quit with code 0.
            while ((line = Console.ReadLine()) != null && Command(line))
            {
            }
            Quit();
            return 0;
        }

        /// <summary>Launches a scene on the phone at rest, as the engine does: the scene is built, then the application gets focus.</summary>
        public static void Start(string scene)
        {
            // Both the current culture and the default for new threads become invariant, so
            // numbers in commands such as "wait 0.5", and text the game formats, use a dot
            // whatever the machine's locale.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Device.Echo = true;
            // The phone at rest: its sensors read zero vectors until the run says otherwise.
            foreach (var sensor in new[] { "GetOrientation", "GetGravity", "GetLinearAcceleration", "GetAcceleration", "GetRotationRate", "GetRotationVector" })
            {
                // Uses the same layout as the device command: class, method, an argument array
                // (empty here), then the answer as a string.
                Device.Set("com.fenvito.systemutils.EnvironmentMonitor", sensor, new object[0], "0,0,0");
            }
            // The phone's language when the game starts (LocalizationManager reads it as the scene is built).
            var language = Environment.GetEnvironmentVariable("GAME_LANGUAGE");
            if (!string.IsNullOrEmpty(language))
            {
                // Enum.Parse is case-sensitive and throws on a name that is not a SystemLanguage,
                // so a mistyped GAME_LANGUAGE stops the run before any scene exists. An unset or
                // empty variable keeps the default.
                Application.systemLanguage = Enum.Parse<SystemLanguage>(language);
            }
            Scenes[scene]();
            Runtime.Broadcast("OnApplicationFocus", true);
        }

        /// <summary>Runs one command line; false for quit.</summary>
        public static bool Command(string line)
        {
            var words = Split(line);
            // A blank line, or one whose first word starts with #, is skipped; a # later in the
            // line is just another word.
            if (words.Count == 0 || words[0].StartsWith("#"))
            {
                return true;
            }
            if (words[0] == "quit")
            {
                return false;
            }
            try
            {
                Run(words);
            }
            catch (Exception e)
            {
                // A failing command only prints error and its message, and the run goes on.
                // Methods and setters reached through reflection wrap their exceptions in
                // TargetInvocationException, so the inner message is shown; only that one level is
                // unwrapped.
                Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
            }
            return true;
        }

        /// <summary>What the engine does at quit: OnApplicationQuit, PlayerPrefs written, then every object destroyed (OnDisable, OnDestroy).</summary>
        public static void Quit()
        {
            // The quit broadcast comes first, so anything its handlers store in PlayerPrefs is in
            // the save; objects are destroyed last.
            Runtime.Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
            Runtime.Clear();
        }

        /// <summary>A scene object with its component and a button for each of the component's methods named; the engine-typed fields get blank placeholders.</summary>
        private static void Scene(string name, Type component, params string[] buttons)
        {
            var root = new GameObject(name);
            // The root stays inactive while its component, buttons and placeholders are attached,
            // and is activated only at the end, so the component starts with everything in place.
            root.SetActive(false);
            var behaviour = root.AddComponent(component);
            foreach (var method in buttons)
            {
                var button = new GameObject(method + "Button");
                button.transform.SetParent(root.transform, false);
                button.AddComponent<RectTransform>();
                button.AddComponent<Image>();
                // CreateDelegate finds the method by name and throws if none fits a parameterless
                // void listener, so a misspelt button name fails the scene's build.
                button.AddComponent<Button>().onClick.AddListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), behaviour, method));
            }
            Serialization.FillPlaceholders(root);
            root.SetActive(true);
        }

        /// <summary>
        /// Each word is either a double-quoted run, with the quotes dropped so that it may hold
        /// spaces or be empty, or a run of non-space characters. Example: call Foo Bar "a b" c
        /// gives call, Foo, Bar, a b, c. There is no escaping, and an unclosed quote stays part of
        /// a plain word: "a b gives "a and b.
        /// </summary>
        private static List<string> Split(string line) =>
            Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();

        private static void Run(List<string> words)
        {
            // A missing argument makes an index throw, which Command prints as an error; most
            // commands ignore extra words.
            var rest = words.Skip(1).ToArray();
            switch (words[0])
            {
                case "frames":
                    Frames(int.Parse(rest[0]));
                    break;
                case "wait":
                    // Seconds become whole frames, rounded up. The 0.001 stops a quotient that
                    // float error leaves just above a whole number from costing an extra frame.
                    // Example: 25.0004 gives 25 frames and 25.2 gives 26; zero or negative seconds
                    // run no frame.
                    Frames((int)Math.Ceiling(float.Parse(rest[0]) / Runtime.FrameTime - 0.001f));
                    break;
                case "show":
                    foreach (var root in Runtime.Roots.Where(r => r.activeSelf))
                    {
                        Show(root.transform, 0);
                    }
                    break;
                case "tap":
                    UnityEngine.StandIn.Pointer.Tap(Find(rest[0]));
                    break;
                case "drag":
                    // The drag starts at the screen centre and ends offset from it by the given x
                    // and y in screen units.
                    UnityEngine.StandIn.Pointer.Drag(Find(rest[0]), Centre, Centre + new Vector2(float.Parse(rest[1]), float.Parse(rest[2])), 10);
                    break;
                case "contact":
                    Contact(rest[0] == "enter", Find(rest[1]), Find(rest[2]));
                    break;
                case "call":
                    Call(rest[0], rest[1], rest.Skip(2).ToArray());
                    break;
                case "set":
                    Set(rest[0], rest[1]);
                    break;
                case "device":
                    // The last word is the answer, and the words between the method and it are the
                    // call's arguments, so "device C M v" sets a call with no arguments.
                    Device.Set(rest[0], rest[1], rest.Skip(2).Take(rest.Length - 3).ToArray<object>(), rest[rest.Length - 1]);
                    break;
                case "fire":
                    Console.WriteLine("fired " + Device.Fire(rest[0], rest[1], rest.Skip(2).ToArray<object>()));
                    break;
                case "input":
                    Input(rest);
                    break;
                case "focus":
                    Runtime.Broadcast("OnApplicationFocus", bool.Parse(rest[0]));
                    break;
                case "pause":
                    Runtime.Broadcast("OnApplicationPause", bool.Parse(rest[0]));
                    break;
                default:
                    throw new ArgumentException("unknown command " + words[0]);
            }
        }

        /// <summary>A contact between two objects, 2D when one has a 2D collider, a trigger when that collider is one.</summary>
        private static void Contact(bool enter, GameObject a, GameObject b)
        {
            var collider2D = a.GetComponent<Collider2D>() ?? b.GetComponent<Collider2D>();
            var collider = a.GetComponent<Collider>() ?? b.GetComponent<Collider>();
            // A 2D collider on either object makes this a 2D contact, even when a 3D one is also
            // present. The trigger flag comes from a's collider when it has one, else from b's.
            // With no collider at all, a 3D non-trigger contact is sent.
            if (collider2D != null)
            {
                (enter ? (Action<GameObject, GameObject, bool>)Contacts.Enter2D : Contacts.Exit2D)(a, b, collider2D.isTrigger);
            }
            else
            {
                (enter ? (Action<GameObject, GameObject, bool>)Contacts.Enter : Contacts.Exit)(a, b, collider != null && collider.isTrigger);
            }
        }

        private static Vector2 Centre => new Vector2(Screen.width / 2f, Screen.height / 2f);

        private static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Runtime.Frame();
            }
        }

        /// <summary>Prints the active objects that hold a text, or hold one below them, with their texts.</summary>
        private static void Show(Transform transform, int depth)
        {
            // A subtree with no text anywhere below it is not printed, so objects appear only as
            // the path to some text.
            if (!transform.GetComponentsInChildren<Component>().Any(c => Text(c) != null))
            {
                return;
            }
            var indent = new string(' ', depth * 2);
            // Only the first text-bearing component of an object is printed; lines after the first
            // are indented four spaces past the name's indent.
            var text = transform.GetComponents<Component>().Select(Text).FirstOrDefault(t => t != null);
            Console.WriteLine(indent + transform.name + (text == null ? string.Empty : ": " + text.Replace("\n", "\n" + indent + "    ")));
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf)
                {
                    Show(child, depth + 1);
                }
            }
        }

        /// <summary>
        /// Through reflection, any component type with a string property named text counts; other
        /// components give null.
        /// </summary>
        private static string Text(Component component) => component.GetType().GetProperty("text", typeof(string))?.GetValue(component) as string;

        private static GameObject Find(string path)
        {
            var parts = path.Split(new[] { '/' }, 2);
            var root = Runtime.Roots.FirstOrDefault(r => r.name == parts[0]) ?? throw new ArgumentException("no object " + parts[0]);
            // A path is a root's name, then an optional rest after the first slash, which
            // Transform.Find resolves below that root. When two roots share a name, the first one
            // wins.
            return (parts.Length == 1 ? root.transform : root.transform.Find(parts[1]) ?? throw new ArgumentException("no object " + path)).gameObject;
        }

        /// <summary>A component by its type name, else the object at a path.</summary>
        private static IEnumerable<object> Targets(string name)
        {
            // Lookup order is a live component whose type's short or full name matches, and then
            // only the first one found; else an engine type, whose static members Set can write;
            // else every component of the object at that path. A type name therefore shadows an
            // object with the same name.
            var components = UnityEngine.Object.FindObjectsOfType<Component>().Where(c => c.GetType().Name == name || c.GetType().FullName == name).ToArray();
            if (components.Length > 0)
            {
                return components.Take(1);
            }
            var engineType = typeof(Application).Assembly.GetType("UnityEngine." + name)
                ?? typeof(Application).Assembly.GetTypes().FirstOrDefault(t => t.FullName == name || t.Name == name);
            if (engineType != null)
            {
                return new object[] { engineType };
            }
            return Find(name).GetComponents<Component>();
        }

        private static void Call(string target, string method, string[] args)
        {
            // A component's public methods only: what a button's listener or a provider calls.
            foreach (var component in Targets(target).Where(t => !(t is Type)))
            {
                // The first public instance method with that name and argument count wins, and
                // each word is converted to its parameter's type by Device.Convert. A result other
                // than null is printed, so void methods print nothing. With an object path, its
                // components are tried in order.
                var info = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
                if (info != null)
                {
                    var parameters = info.GetParameters();
                    var result = info.Invoke(component, args.Select((a, i) => Device.Convert(a, parameters[i].ParameterType)).ToArray());
                    if (result != null)
                    {
                        Console.WriteLine(result);
                    }
                    return;
                }
            }
            throw new ArgumentException("no method " + method + " on " + target);
        }

        private static void Set(string targetAndMember, string value)
        {
            // The last dot splits target from member: "A.B.c" is member c of A.B. A name with no
            // dot makes Substring throw, which Command prints.
            int dot = targetAndMember.LastIndexOf('.');
            var member = targetAndMember.Substring(dot + 1);
            foreach (var target in Targets(targetAndMember.Substring(0, dot)))
            {
                var type = target as Type ?? target.GetType();
                var instance = target is Type ? null : target;
                // Only a test's own code may make a purchase paid: the purchase path is never set from a run.
                if (type.Namespace == typeof(StandardPurchasingModule).Namespace || type == typeof(PurchaseManager))
                {
                    throw new ArgumentException("the purchase path is not set from a run: " + targetAndMember);
                }
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
                // Fields of any visibility, instance or static, are tried before properties. A
                // target with neither, or with only a read-only property, passes to the next
                // target, and the first that takes the value ends the search.
                var field = type.GetField(member, flags);
                var property = type.GetProperty(member, flags);
                if (field != null)
                {
                    field.SetValue(instance, Device.Convert(value, field.FieldType));
                    return;
                }
                if (property != null && property.CanWrite)
                {
                    property.SetValue(instance, Device.Convert(value, property.PropertyType));
                    return;
                }
            }
            throw new ArgumentException("no member " + targetAndMember);
        }

        private static void Input(string[] args)
        {
            // Forms are input acceleration x y z and input gyro x y z w, with the attitude
            // quaternion in that component order; too few values make an index throw.
            var values = args.Skip(1).Select(a => float.Parse(a, CultureInfo.InvariantCulture)).ToArray();
            switch (args[0])
            {
                case "acceleration":
                    UnityEngine.Input.acceleration = new Vector3(values[0], values[1], values[2]);
                    break;
                case "gyro":
                    UnityEngine.Input.gyro.attitude = new Quaternion(values[0], values[1], values[2], values[3]);
                    break;
                default:
                    throw new ArgumentException("unknown input " + args[0]);
            }
        }
    }
}
