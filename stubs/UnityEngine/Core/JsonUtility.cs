// Stand-in for Unity's JsonUtility and PlayerPrefs (no engine here; PlayerPrefs in a file under persistentDataPath). JsonUtility follows Unity's rules
// (fields only: public or [SerializeField]; [Serializable] classes, lists and arrays; enums as numbers) and hands on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// UnityRules narrows Newtonsoft's contract to the fields Unity would store. The shared
    /// settings replace existing lists and objects rather than merging into them, and they skip
    /// JSON keys that have no field.
    /// </summary>
    public static class JsonUtility
    {
        class UnityRules : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Cloner.Fields(objectType, null).GroupBy(f => f.DeclaringType).Reverse().SelectMany(g => g).Where(f => Cloner.IsSerialized(f) && Storable(f.FieldType)).Cast<MemberInfo>().ToList();
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                var f = (FieldInfo)member;
                p.Readable = p.Writable = true;
                p.ValueProvider = new Filled(f);
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    c.DefaultCreator = () => Activator.CreateInstance(objectType, true);
                return c;
            }
        }

        // Unity never writes null: an empty string, list or object stands in its place.
        class Filled : IValueProvider
        {
            readonly FieldInfo field;
            public Filled(FieldInfo field) { this.field = field; }
            public void SetValue(object target, object value) { field.SetValue(target, value); }
            public object GetValue(object target)
            {
                var v = field.GetValue(target);
                if (v != null) return v;
                var t = field.FieldType;
                if (t == typeof(string)) return "";
                if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
                // A field whose type has no public parameterless constructor is still written as
                // null here.
                return t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : null;
            }
        }

        static bool Storable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Storable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Storable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) || t.Namespace == "UnityEngine" && t.IsValueType;
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityRules(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            // Any type is handed on to Newtonsoft, so top-level arrays and primitives are read
            // here, where Unity accepts only an object type.
            return JsonConvert.DeserializeObject(json, type, settings);
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }
    }

    // Kept in a file, as Unity keeps them on Linux (<persistentDataPath>/prefs), so they last from one start to the next.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> loaded;
        static string loadedFrom;
        static string FilePath { get { return System.IO.Path.Combine(Application.persistentDataPath, "prefs"); } }
        static Dictionary<string, object> values
        {
            get
            {
                if (loadedFrom == FilePath) return loaded;
                loadedFrom = FilePath;
                loaded = new Dictionary<string, object>();
                if (System.IO.File.Exists(loadedFrom))
                    foreach (var p in Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(loadedFrom)).Properties())
                        loaded[p.Name] = p.Value.Type == Newtonsoft.Json.Linq.JTokenType.Integer ? (int)p.Value : p.Value.Type == Newtonsoft.Json.Linq.JTokenType.Float ? (float)p.Value : (object)(string)p.Value;
                return loaded;
            }
        }
        static void Write()
        {
            var all = values;
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(loadedFrom));
            System.IO.File.WriteAllText(loadedFrom, JsonConvert.SerializeObject(all));
        }
        /// <summary>
        /// Each change is written to the file at once here, while Unity keeps changes in memory
        /// until Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = value; Write(); }
        public static void SetFloat(string key, float value) { values[key] = value; Write(); }
        public static void SetString(string key, string value) { values[key] = value; Write(); }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); Write(); }
        public static void DeleteAll() { values.Clear(); Write(); }
        public static void Save() { Write(); }
    }
}
