// Stand-in for Unity's UnityEngine.Object (no engine here): names, destroy-equals-null, Instantiate as a clone, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }

    public class Object
    {
        static int nextId = 1;
        readonly int id = nextId++;
        internal bool destroyed;
        string objectName = "";
        public virtual string name { get { return objectName; } set { objectName = value ?? ""; } }
        public HideFlags hideFlags;

        public int GetInstanceID() { return id; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || (IsNull(a) && IsNull(b)); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return id; }

        /// <summary>
        /// Destroy, DestroyImmediate, Instantiate and the Find methods all treat a destroyed object
        /// as absent, because the bool conversion and == use IsNull.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f) { if (obj) EngineLoop.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { if (obj) EngineLoop.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            // If the target is not a root, this stub keeps its whole root tree. Unity instead
            // warns that DontDestroyOnLoad only works for root GameObjects, and it does not keep
            // the object.
            if (go) go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }
        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, true, null, null); }
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays = false) { return Cloner.Clone(original, parent, worldPositionStays, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, true, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, parent, true, position, rotation); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            if (type == typeof(GameObject)) return EngineLoop.Objects.Where(g => g && g.activeInHierarchy).ToArray();
            return EngineLoop.OfType(type).Where(c => c && c.gameObject.activeInHierarchy).ToArray();
        }
    }

    // What Unity's loader and Instantiate do to serialized fields.
    public static class Cloner
    {
        public static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            var t = f.FieldType;
            return !typeof(Delegate).IsAssignableFrom(t) && !(t.IsGenericType && t.GetGenericTypeDefinition() != typeof(List<>));
        }

        public static IEnumerable<FieldInfo> Fields(Type t, Type stopAt)
        {
            for (; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !t.IsArray && !t.IsAbstract
                && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
        }

        // Unity's loader: a null string becomes "", a null array or list empty, a null [Serializable] field a new instance.
        public static void InitSerialized(object target, Type stopAt, int depth = 0)
        {
            // Nested [Serializable] instances are filled only about six levels deep here. Unity's
            // serializer allows ten levels before it warns about the depth limit.
            if (depth > 6) return;
            foreach (var f in Fields(target.GetType(), stopAt))
            {
                if (!IsSerialized(f)) continue;
                var t = f.FieldType;
                var v = f.GetValue(target);
                if (v != null)
                {
                    if (IsSerializableClass(t)) InitSerialized(v, null, depth + 1);
                    continue;
                }
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray && t.GetArrayRank() == 1) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                else if (IsSerializableClass(t) && t.GetConstructor(Type.EmptyTypes) != null && depth < 6)
                {
                    var inst = Activator.CreateInstance(t);
                    InitSerialized(inst, null, depth + 1);
                    f.SetValue(target, inst);
                }
            }
        }

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType());
                CopyFields(original, copy, typeof(Object), new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var created = new List<Component>();
            GameObject root = CloneTree(src, map, created);
            root.name = src.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component oc && !(oc is Transform)) CopyFields(oc, pair.Value, typeof(MonoBehaviour).IsAssignableFrom(oc.GetType()) ? typeof(MonoBehaviour) : typeof(Component), map);
            var rt = root.transform;
            if (parent != null) rt.SetParent(parent, false);
            else rt.SetParent(null, false);
            if (position.HasValue) { rt.position = position.Value; rt.rotation = rotation.Value; }
            else if (parent != null && worldStays) { rt.position = src.transform.position; rt.rotation = src.transform.rotation; }
            if (!root.keptOnLoad) root.scene = SceneManagement.SceneManager.GetActiveScene().handle;
            EngineLoop.Awaken(created);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<Component> created)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.activeSelfField = src.activeSelf;
            go.tag = src.tag; go.layer = src.layer;
            map[src] = go; map[src.transform] = go.transform;
            src.transform.CopyTo(go.transform);
            foreach (var c in src.components)
            {
                if (c is Transform || !c) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType());
                if (c is Behaviour b) ((Behaviour)nc).behaviourEnabled = b.behaviourEnabled;
                go.Attach(nc);
                map[c] = nc;
                created.Add(nc);
            }
            foreach (Transform child in src.transform.Children())
            {
                var cc = CloneTree(child.gameObject, map, created);
                cc.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static void CopyFields(object from, object to, Type stopAt, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType(), stopAt))
            {
                bool engineState = f.DeclaringType.Assembly == typeof(Object).Assembly && !f.IsStatic && !typeof(Delegate).IsAssignableFrom(f.FieldType);
                if (!IsSerialized(f) && !engineState) continue;
                f.SetValue(to, CloneValue(f.GetValue(from), map, 0));
            }
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsArray)
            {
                var a = (Array)v;
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CloneValue(a.GetValue(i), map, depth), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) l.Add(CloneValue(e, map, depth));
                return l;
            }
            if (v is Delegate d && d.GetInvocationList().Length == 1 && d.Target is Object target && map.TryGetValue(target, out var mapped))
                return Delegate.CreateDelegate(t, mapped, d.Method);
            bool engine = t.Assembly == typeof(Object).Assembly;
            if ((IsSerializableClass(t) || engine && t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)) && depth < 8 && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var n = Activator.CreateInstance(t);
                foreach (var f in Fields(t, null)) if (engine ? !f.IsStatic : IsSerialized(f)) f.SetValue(n, CloneValue(f.GetValue(v), map, depth + 1));
                return n;
            }
            return v;
        }
    }
}
