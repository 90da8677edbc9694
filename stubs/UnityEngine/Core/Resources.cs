// Stand-in for UnityEngine.Resources, TextAsset, ScriptableObject and JsonUtility: files under a resources folder plus objects the host registers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_bytes = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { m_bytes = bytes; }
        public string text => System.Text.Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF');
        public byte[] bytes => m_bytes;
        public override string ToString() { return text; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            // Unity leaves a new ScriptableObject's name empty, while this stub names it after its
            // type.
            so.name = type.Name;
            Messages.Call(so, "Awake", null);
            Messages.Call(so, "OnEnable", null);
            return so;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();
        public static string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
        internal static readonly List<string> extraFolders = new List<string>();
        static readonly string[] s_textExtensions = { ".txt", ".bytes", ".xml", ".json", ".csv", ".html", ".yaml" };

        internal static void Reset() { s_registered.Clear(); s_loaded.Clear(); extraFolders.Clear(); folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources"); }
        internal static void Register(string path, Object obj) { s_registered[path] = obj; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            if (s_registered.TryGetValue(path, out Object reg) && type.IsInstanceOfType(reg)) return reg;
            string key = type.FullName + "|" + path;
            if (s_loaded.TryGetValue(key, out Object cached) && Object.IsAlive(cached)) return cached;
            Object loaded = LoadFile(path, type);
            // A missing sprite, texture, material or audio clip gives a blank placeholder in this
            // stub, while Unity's Resources.Load returns null for any path it cannot find.
            if (loaded == null && IsArt(type)) loaded = Placeholder(path, type);
            if (loaded != null) { loaded.name = Path.GetFileName(path); s_loaded[key] = loaded; }
            return loaded;
        }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        /// <summary>
        /// The load runs at once and the request is already complete on return, while Unity loads
        /// over later frames.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest { asset = Load(path, type) };
            request.Complete();
            return request;
        }
        /// <summary>
        /// Only objects registered by the host are found, matched by plain string prefix, while
        /// Unity loads every asset of the type in the folder.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            return s_registered.Where(p => p.Key.StartsWith(path) && p.Value is T).Select(p => (T)p.Value).ToArray();
        }
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return s_registered.Values.Concat(s_loaded.Values).Where(type.IsInstanceOfType).Concat(Object.FindObjectsOfType(type)).Distinct().ToArray();
        }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray(); }
        /// <summary>
        /// Nothing is freed here, and the operation is complete at once.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
        /// <summary>
        /// The body is empty, so the asset stays loaded and cached, while Unity unloads it from
        /// memory.
        /// </summary>
        public static void UnloadAsset(Object asset) { }

        static bool IsArt(Type t) { return t == typeof(AudioClip) || t == typeof(Sprite) || t == typeof(Texture2D) || t == typeof(Material); }
        static Object Placeholder(string path, Type type)
        {
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            if (type == typeof(Material)) return new Material((Shader)null);
            if (type == typeof(AudioClip)) return AudioClip.Create(path, 0, 1, 44100, false);
            return (Object)Activator.CreateInstance(type, true);
        }

        static string FindFile(string path)
        {
            foreach (string root in new[] { folder }.Concat(extraFolders))
            {
                string dir = Path.GetDirectoryName(Path.Combine(root, path));
                string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault() : null;
                if (file != null) return file;
            }
            return null;
        }

        static Object LoadFile(string path, Type type)
        {
            string file = FindFile(path);
            if (file == null) return null;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject) && ext == ".json")
            {
                var so = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                return so;
            }
            if (type.IsAssignableFrom(typeof(TextAsset)) && s_textExtensions.Contains(ext)) return new TextAsset(File.ReadAllBytes(file));
            return null;
        }
    }

    public static class JsonUtility
    {
        // Unity serializes public fields and [SerializeField] private ones, never properties; a class without a
        // parameterless constructor is made without running one.
        class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))) list.Add(f);
                return list;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                // Fields that point to engine objects are left out of written JSON, while Unity
                // writes them with an instance id.
                if (typeof(Object).IsAssignableFrom(p.PropertyType)) { p.Converter = AssetReference.instance; p.ShouldSerialize = o => false; }
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType && !objectType.IsAbstract && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                    c.DefaultCreator = () => System.Runtime.Serialization.FormatterServices.GetUninitializedObject(objectType);
                return c;
            }
        }
        // A reference to another asset in a data file: here, that asset's resources path (Unity keeps a file id).
        class AssetReference : JsonConverter
        {
            public static readonly AssetReference instance = new AssetReference();
            public override bool CanConvert(Type type) { return typeof(Object).IsAssignableFrom(type); }
            public override bool CanWrite => false;
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }
            public override object ReadJson(JsonReader reader, Type type, object existing, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.String) return Resources.Load((string)reader.Value, type);
                reader.Skip();
                return null;
            }
        }
        static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(), ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore, ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
            return JsonConvert.DeserializeObject(json, type, s_settings);
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite, s_settings); }
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint) { return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_settings); }
    }
}
