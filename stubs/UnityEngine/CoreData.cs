/*
 * Stand-in for UnityEngine's PlayerPrefs (a JSON file named by the GAME_PREFS environment variable,
 * default prefs.json in the working folder; main thread only, as in Unity), JsonUtility (Unity's
 * field rules over Newtonsoft.Json), Resources (TextAssets from the Resources folder beside the
 * program, else what the start registered) and TextAsset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string path;
        static Dictionary<string, object> prefs;

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (EngineHost.MainThreadId != 0 && Environment.CurrentManagedThreadId != EngineHost.MainThreadId)
                    throw new InvalidOperationException("PlayerPrefs can only be called from the main thread.");
                if (prefs != null) return prefs;
                path = Environment.GetEnvironmentVariable("GAME_PREFS") is { Length: > 0 } p ? p : "prefs.json";
                prefs = new Dictionary<string, object>();
                if (File.Exists(path))
                    foreach (var kv in JObject.Load(new JsonTextReader(new StringReader(File.ReadAllText(path))) { DateParseHandling = DateParseHandling.None }))
                        prefs[kv.Key] = kv.Value.Type == JTokenType.Integer ? (int)(long)kv.Value
                            : kv.Value.Type == JTokenType.Float ? (float)kv.Value : (object)(string)kv.Value;
                return prefs;
            }
        }

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) => Prefs.Remove(key);
        public static void DeleteAll() => Prefs.Clear();
        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Prefs[key] = value;
        public static void SetFloat(string key, float value) => Prefs[key] = value;
        public static void SetString(string key, string value) => Prefs[key] = value ?? "";
        public static void Save()
        {
            var all = Prefs;
            File.WriteAllText(path, JsonConvert.SerializeObject(all, Formatting.Indented));
        }
    }

    public static class JsonUtility
    {
        // Public and [SerializeField] fields of serializable types; no properties, no object references.
        class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var fields = new List<MemberInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    fields.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => EngineHost.Serialized(f) && !typeof(Object).IsAssignableFrom(f.FieldType)));
                return fields;
            }

            // A type without a parameterless constructor is made bare, then its fields are filled.
            protected override JsonObjectContract CreateObjectContract(Type type)
            {
                var c = base.CreateObjectContract(type);
                c.DefaultCreator ??= () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                return c;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                var t = p.PropertyType;
                if (t == typeof(string) || t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    p.ValueProvider = new NotNull { inner = p.ValueProvider, type = t };
                return p;
            }
        }

        // Unity writes a null string, array or list as "" or [].
        class NotNull : IValueProvider
        {
            internal IValueProvider inner;
            internal Type type;
            public object GetValue(object target) => inner.GetValue(target)
                ?? (type == typeof(string) ? "" : type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type));
            public void SetValue(object target, object value) => inner.SetValue(target, value);
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFields(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            DateParseHandling = DateParseHandling.None,
        };

        public static string ToJson(object obj) => obj == null ? "" : JsonConvert.SerializeObject(obj, settings);
        /// <summary>
        /// Newtonsoft also reads dictionaries and top-level arrays, which Unity's JsonUtility does
        /// not support.
        /// </summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
    }

    public static class Resources
    {
        static readonly Dictionary<string, TextAsset> files = new Dictionary<string, TextAsset>();

        public static Object Load(string path)
        {
            if (files.TryGetValue(path, out var asset)) return asset;
            // The path is taken as the exact file name and becomes the asset's name, whereas
            // Unity's Resources.Load takes a path without extension and names the asset without
            // it; a file notes.txt is found here only as "notes.txt".
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (File.Exists(file)) return files[path] = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            return EngineHost.resources.TryGetValue(path, out var o) ? o : null;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }
}
