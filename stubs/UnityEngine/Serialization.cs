// Stand-in for the engine's serialization: JsonUtility, PlayerPrefs, Resources (JSON assets and
// prefabs under Resources/), Instantiate's deep copy and the blank placeholders for scene fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        /// <summary>
        /// This stub writes references to engine objects out field by field, while Unity's
        /// JsonUtility writes only an instanceID for them.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? string.Empty : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Serialization.Settings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        /// <summary>
        /// For an engine object type, the converter takes over and gives null unless the JSON names
        /// a type, whereas Unity's FromJson throws for MonoBehaviour or ScriptableObject types.
        /// </summary>
        public static object FromJson(string json, Type type) => JsonConvert.DeserializeObject(json, type, Serialization.Settings);
    }

    public static class PlayerPrefs
    {
        private static JObject _values;
        private static string Path => System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        private static JObject Values => _values ?? (_values = File.Exists(Path) ? JObject.Parse(File.ReadAllText(Path)) : new JObject());

        public static void SetInt(string key, int value) => Values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Values[key] is JValue v && v.Type == JTokenType.Integer ? (int)v : defaultValue;
        /// <summary>
        /// Values reach the file only through Save, whereas Unity also writes PlayerPrefs to disk
        /// when the application quits.
        /// </summary>
        public static void Save() => File.WriteAllText(Path, Values.ToString());
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();

        /// <summary>The folder that holds src/Resources as the build copies it.</summary>
        public static string Root => System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (!Loaded.TryGetValue(path, out var asset))
            {
                var file = System.IO.Path.Combine(Root, path + ".json");
                if (File.Exists(file))
                {
                    asset = Serialization.LoadAsset(JObject.Parse(File.ReadAllText(file)), type, path);
                }
                else if (Serialization.IsBlankable(type))
                {
                    // A missing file of a blankable engine type gives a blank object named after
                    // the path, which is then cached; Unity's Resources.Load returns null for a
                    // missing asset.
                    asset = Serialization.Blank(type, System.IO.Path.GetFileName(path));
                }
                else
                {
                    return null;
                }
                Loaded[path] = asset;
            }
            if (asset is GameObject prefab && typeof(Component).IsAssignableFrom(type))
            {
                return prefab.GetComponent(type);
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>The engine's serialized-field rules, shared by JsonUtility, assets, Instantiate and placeholders.</summary>
    public static class Serialization
    {
        private static readonly Assembly Engine = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> FieldsCache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<string, Type> TypesByName = new Dictionary<string, Type>();

        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Converters = { new ObjectReferenceConverter() },
        };

        private class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) => Fields(objectType).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }

        /// <summary>
        /// An engine object in a JSON asset: "#path" inside the same prefab, "@path" another resource,
        /// or an asset written in place as {"type": "TypeName", fields...}.
        /// </summary>
        private class ObjectReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);
            public override bool CanWrite => false;
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var reference = JToken.Load(reader);
                if (reference is JObject inline && inline["type"] != null)
                {
                    var asset = (Object)Activator.CreateInstance(FindType((string)inline["type"]), true);
                    inline.Remove("type");
                    Populate(asset, inline);
                    return asset;
                }
                return reference.Type == JTokenType.String ? Resolve((string)reference, objectType) : null;
            }
        }

        [ThreadStatic] private static GameObject _prefabRoot;

        private static Object Resolve(string reference, Type type)
        {
            if (reference.StartsWith("@"))
            {
                return Resources.Load(reference.Substring(1), type);
            }
            if (reference.StartsWith("#") && _prefabRoot != null)
            {
                var path = reference.Substring(1);
                var target = path.Length == 0 ? _prefabRoot.transform : _prefabRoot.transform.Find(path);
                if (target == null)
                {
                    throw new ArgumentException("No object at " + reference + " in prefab " + _prefabRoot.name);
                }
                return type == typeof(GameObject) ? target.gameObject : (Object)target.GetComponent(type == typeof(Object) ? typeof(Transform) : type);
            }
            return null;
        }

        /// <summary>Public fields and [SerializeField] ones, of types the engine serializes.</summary>
        public static FieldInfo[] Fields(Type type)
        {
            if (!FieldsCache.TryGetValue(type, out var fields))
            {
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                {
                    list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && IsSerializable(f.FieldType)));
                }
                fields = FieldsCache[type] = list.ToArray();
            }
            return fields;
        }

        private static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            // Arrays and lists whose elements are themselves arrays or lists pass through this
            // recursion, though Unity does not serialize such nesting.
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }
            // .NET types marked serializable, such as DateTime or decimal, pass this check
            // although Unity does not serialize them.
            return type.IsSerializable && !type.IsAbstract && !type.IsInterface && !typeof(Delegate).IsAssignableFrom(type)
                && !typeof(IDictionary).IsAssignableFrom(type) && !type.IsGenericTypeDefinition;
        }

        internal static Type FindType(string name)
        {
            if (!TypesByName.TryGetValue(name, out var type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a => Runtime.SafeTypes(a))
                    .Where(t => typeof(Object).IsAssignableFrom(t))
                    .FirstOrDefault(t => t.FullName == name || t.Name == name)
                    ?? throw new ArgumentException("Unknown type " + name);
                TypesByName[name] = type;
            }
            return type;
        }

        internal static Object LoadAsset(JObject json, Type type, string path)
        {
            if (json.ContainsKey("components") || json.ContainsKey("children") || typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type))
            {
                return LoadPrefab(json);
            }
            var assetType = json["type"] != null ? FindType((string)json["type"]) : type;
            json.Remove("type");
            var asset = (Object)Activator.CreateInstance(assetType, true);
            asset.name = System.IO.Path.GetFileName(path);
            Populate(asset, json);
            return asset;
        }

        /// <summary>Builds a prefab from its JSON tree: {"name", "active", "components": {"Type": {fields}}, "children": [...]}.</summary>
        public static GameObject LoadPrefab(JObject json)
        {
            var fields = new List<(Component, JObject)>();
            var root = Build(json, null, fields);
            var previous = _prefabRoot;
            _prefabRoot = root;
            try
            {
                foreach (var (component, values) in fields)
                {
                    Populate(component, values);
                }
            }
            finally
            {
                _prefabRoot = previous;
            }
            FillPlaceholders(root);
            return root;
        }

        private static GameObject Build(JObject json, Transform parent, List<(Component, JObject)> fields)
        {
            var gameObject = new GameObject((string)json["name"] ?? "GameObject") { isAsset = true };
            gameObject.activeSelfValue = (bool?)json["active"] ?? true;
            gameObject.transform.SetParent(parent, false);
            if (json["components"] is JObject components)
            {
                foreach (var property in components.Properties())
                {
                    var component = gameObject.GetComponent(FindType(property.Name)) is Transform t && t.GetType() == FindType(property.Name)
                        ? t
                        : gameObject.AddComponent(FindType(property.Name));
                    fields.Add((component, (JObject)property.Value));
                }
            }
            if (json["children"] is JArray children)
            {
                foreach (JObject child in children)
                {
                    Build(child, gameObject.transform, fields);
                }
            }
            return gameObject;
        }

        /// <summary>Sets serialized fields (or public properties) from JSON, by the engine's rules.</summary>
        public static void Populate(object target, JObject values)
        {
            var serializer = JsonSerializer.Create(Settings);
            foreach (var property in values.Properties())
            {
                var field = Fields(target.GetType()).FirstOrDefault(f => f.Name == property.Name);
                if (field != null)
                {
                    field.SetValue(target, property.Value.ToObject(field.FieldType, serializer));
                    continue;
                }
                var setter = target.GetType().GetProperty(property.Name, BindingFlags.Instance | BindingFlags.Public);
                if (setter == null || !setter.CanWrite)
                {
                    throw new ArgumentException("No field " + property.Name + " on " + target.GetType().Name);
                }
                setter.SetValue(target, property.Value.ToObject(setter.PropertyType, serializer));
            }
        }

        internal static bool IsBlankable(Type type) =>
            type.Assembly == Engine && typeof(Object).IsAssignableFrom(type) && !type.IsAbstract
            && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject) && type != typeof(Object);

        internal static Object Blank(Type type, string name)
        {
            var blank = (Object)Activator.CreateInstance(type, true);
            blank.name = name;
            return blank;
        }

        /// <summary>
        /// Gives each serialized field of the game's components under root that nothing set what the
        /// engine would hold: a blank engine object (a child named after the field, for components and
        /// game objects), an empty array or list, a new instance of a serializable class.
        /// </summary>
        public static void FillPlaceholders(GameObject root)
        {
            foreach (var component in root.GetComponentsInChildren<Component>(true))
            {
                if (component.GetType().Assembly != Engine)
                {
                    Fill(component, component.gameObject, 0);
                }
            }
        }

        private static void Fill(object target, GameObject owner, int depth)
        {
            foreach (var field in Fields(target.GetType()))
            {
                var value = field.GetValue(target);
                if (value is Object o ? o : value != null)
                {
                    if (depth < 5 && value != null && !(value is Object) && !field.FieldType.IsValueType && !(value is string) && !(value is IList))
                    {
                        Fill(value, owner, depth + 1);
                    }
                    continue;
                }
                var type = field.FieldType;
                object blank = null;
                // Unity leaves an unassigned reference to a game object or engine component null,
                // but this stub gives it a child object named after the field and creates that
                // child when the owner has none.
                if (type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && type.Assembly == Engine && !type.IsAbstract))
                {
                    var child = owner.transform.Find(field.Name)?.gameObject;
                    if (child == null)
                    {
                        child = new GameObject(field.Name) { isAsset = owner.isAsset };
                        child.transform.SetParent(owner.transform, false);
                        if (owner.transform is RectTransform)
                        {
                            child.AddComponent<RectTransform>();
                        }
                    }
                    blank = type == typeof(GameObject) ? child : (object)(child.GetComponent(type) ?? child.AddComponent(type));
                }
                else if (IsBlankable(type))
                {
                    // Unity would leave this field null as well, but this stub sets a fresh blank
                    // engine object named after the field.
                    blank = Blank(type, field.Name);
                }
                else if (type.IsArray)
                {
                    blank = Array.CreateInstance(type.GetElementType(), 0);
                }
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    blank = Activator.CreateInstance(type);
                }
                else if (type != typeof(string) && !typeof(Object).IsAssignableFrom(type) && depth < 5)
                {
                    blank = Activator.CreateInstance(type, true);
                    Fill(blank, owner, depth + 1);
                }
                if (blank != null)
                {
                    field.SetValue(target, blank);
                }
            }
        }

        /// <summary>Copies the serialized state, with references inside the copied tree pointing at the copies.</summary>
        internal static void CopyFields(object source, object target, IDictionary<Object, Object> map, int depth)
        {
            foreach (var field in Fields(source.GetType()))
            {
                field.SetValue(target, CopyValue(field.GetValue(source), map, depth));
            }
        }

        private static object CopyValue(object value, IDictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var copy) ? copy : o;
                case string _:
                    return value;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                    }
                    return newArray;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list)
                    {
                        newList.Add(CopyValue(item, map, depth));
                    }
                    return newList;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type.Assembly == Engine && type.IsValueType || depth > 10)
            {
                return value;
            }
            var instance = Activator.CreateInstance(type, true);
            CopyFields(value, instance, map, depth + 1);
            return instance;
        }
    }

    internal static class Cloner
    {
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            switch (original)
            {
                case GameObject gameObject:
                    return CloneTree(gameObject, parent, worldPositionStays);
                case Component component:
                    var index = component.gameObject.components.IndexOf(component);
                    return CloneTree(component.gameObject, parent, worldPositionStays).components[index];
                default:
                    var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                    copy.name = original.name + "(Clone)";
                    Serialization.CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
                    return copy;
            }
        }

        private static GameObject CloneTree(GameObject original, Transform parent, bool worldPositionStays)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var root = Shell(original, map);
            root.name = original.name + "(Clone)";
            root.activeSelfValue = false;
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component component)
                {
                    Serialization.CopyFields(component, pair.Value, map, 0);
                }
            }
            root.transform.SetParent(parent, worldPositionStays);
            root.SetActive(original.activeSelf);
            return root;
        }

        private static GameObject Shell(GameObject original, IDictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            map[original] = copy;
            foreach (var component in original.components)
            {
                if (component is Transform)
                {
                    map[component] = component is RectTransform ? copy.AddComponent<RectTransform>() : copy.transform;
                    continue;
                }
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                if (component is Behaviour behaviour)
                {
                    ((Behaviour)clone).enabled = behaviour.enabled;
                }
                copy.Attach(clone);
                map[component] = clone;
            }
            foreach (var child in original.transform.children)
            {
                var childCopy = Shell(child.gameObject, map);
                childCopy.activeSelfValue = child.gameObject.activeSelf;
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }
    }
}
