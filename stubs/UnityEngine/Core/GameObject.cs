// Stand-in for Unity's GameObject (no engine here): components, tag, layer, SetActive, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Components live in a plain list that GetComponent searches in the order they were added.
    /// Every new component and every change of active state is passed to EngineLoop, so Awake,
    /// OnEnable and OnDisable follow from it.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool keptOnLoad;
        internal int scene;
        internal GameObject placeholderOwner;
        internal bool asset;
        internal bool Kept { get { var r = transform.root.gameObject; return r.keptOnLoad || r.placeholderOwner && r.placeholderOwner.Kept; } }
        Transform transformField;
        public string tag = "Untagged";
        /// <summary>
        /// Any int is accepted as a layer here; Unity reports an error for a layer outside 0 to 31.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components.Contains(typeof(RectTransform));
            transformField = rect ? new RectTransform() : new Transform();
            Attach(transformField);
            scene = SceneManagement.SceneManager.GetActiveScene().handle;
            EngineLoop.Objects.Add(this);
            foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform { get { return transformField; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy { get { return !destroyed && activeSelfField && !asset && (transformField.parent == null || transformField.parent.gameObject.activeInHierarchy); } }
        public SceneManagement.Scene sceneInfo { get { return SceneManagement.SceneManager.GetActiveScene(); } }

        internal void Attach(Component c)
        {
            c.gameObjectField = this;
            components.Add(c);
            EngineLoop.Register(c);
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfField || destroyed) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            if (was != activeInHierarchy) EngineLoop.ActiveChanged(this, !was);
        }

        /// <summary>
        /// An undefined tag just compares unequal here, while Unity logs an error for it.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            Cloner.InitSerialized(c, typeof(MonoBehaviour).IsAssignableFrom(type) ? typeof(MonoBehaviour) : typeof(Component));
            Attach(c);
            EngineLoop.Awaken(new List<Component> { c });
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => c && type.IsInstanceOfType(c)); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => c && c.GetType().Name == type); }
        public T[] GetComponents<T>() { return components.Where(c => c && c is T).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return Collect(type, includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Collect(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            for (var t = transformField; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy) { var c = t.gameObject.GetComponent(type); if (c) return c; }
            return null;
        }

        internal IEnumerable<Component> Collect(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (var c in components) if (c && type.IsInstanceOfType(c)) yield return c;
            foreach (var child in transformField.Children())
                foreach (var c in child.gameObject.Collect(type, includeInactive)) yield return c;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || !mb) continue;
                var m = EngineLoop.FindMethod(c.GetType(), methodName);
                if (m == null) continue;
                found = true;
                var ps = m.GetParameters();
                EngineLoop.Call(mb, m, ps.Length == 0 ? null : new[] { value });
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                var root = EngineLoop.Objects.FirstOrDefault(g => g && g.activeInHierarchy && g.transform.parent == null && g.name == parts[0]);
                var t = root ? root.transform.Find(parts[1]) : null;
                return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
            }
            return EngineLoop.Objects.FirstOrDefault(g => g && g.activeInHierarchy && g.name == name);
        }
    }
}
