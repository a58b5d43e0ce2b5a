// Stand-in for Unity's player loop (no engine here): fixed-step frames driven by the host, lifecycle calls,
// coroutines, Invoke, end-of-frame destroy, scene loading and the blank placeholders for missing art.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each host Step advances time by the fixed FrameTime, not by wall-clock time. It then runs,
    /// in this order: Start, the owed fixed steps, mouse events, Update, coroutines, Invoke,
    /// LateUpdate, end-of-frame coroutines, delayed destroys, async operations and a pending scene
    /// load. Components are found through a registry kept by exact type. Lifecycle messages are
    /// found through a cached reflection lookup.
    /// </summary>
    public static class EngineLoop
    {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static event Action AfterFixedUpdate, BeforeUpdate, AfterUpdate, FrameEnd;
        public static float FrameTime = 1f / 60f;
        public static bool QuitRequested;
        static bool holding;
        static readonly List<Component> held = new List<Component>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float fixedTime;
        internal static string pendingScene;
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static GameObject mouseOver, mouseDownOn;

        public class Invocation { public string name; public float at, repeat; }

        // Every live component, by its exact type, so that a pass or a find visits only the types it needs.
        static readonly Dictionary<Type, List<Component>> byType = new Dictionary<Type, List<Component>>();
        internal static readonly List<MonoBehaviour> scheduled = new List<MonoBehaviour>();
        internal static void Register(Component c)
        {
            if (!byType.TryGetValue(c.GetType(), out var list)) byType[c.GetType()] = list = new List<Component>();
            list.Add(c);
        }
        internal static void Unregister(Component c) { if (byType.TryGetValue(c.GetType(), out var list)) list.Remove(c); }
        public static IEnumerable<Component> OfType(Type type)
        {
            foreach (var pair in byType.ToArray())
                if (type.IsAssignableFrom(pair.Key))
                    foreach (var c in pair.Value.ToArray()) yield return c;
        }
        internal static void Schedule(MonoBehaviour mb) { if (!scheduled.Contains(mb)) scheduled.Add(mb); }

        public static MethodInfo FindMethod(Type t, string name)
        {
            var key = (t, name);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var s = t; s != null && m == null; s = s.BaseType)
                m = s.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[key] = m;
        }

        internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        static void Message(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) return;
            var r = Call(mb, m, m.GetParameters().Length == 0 ? null : new object[] { null });
            if (name == "Start" && r is System.Collections.IEnumerator e && mb) mb.StartCoroutine(e);
        }

        // Awake is held back while a scene is being built, until every link is set.
        public static void BeginHold() { holding = true; }
        public static void EndHold()
        {
            holding = false;
            var list = held.ToList();
            held.Clear();
            foreach (var c in list) if (c && c.gameObject) FillPlaceholders(c);
            Awaken(list);
        }

        internal static void Awaken(List<Component> list)
        {
            if (holding) { held.AddRange(list); return; }
            foreach (var c in list)
            {
                if (!(c is MonoBehaviour mb) || !mb || mb.awoken || !mb.gameObject.activeInHierarchy) continue;
                mb.awoken = true;
                Message(mb, "Awake");
                if (mb && mb.behaviourEnabled && mb.gameObject.activeInHierarchy && !mb.onEnabledCalled) { mb.onEnabledCalled = true; Message(mb, "OnEnable"); }
            }
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            var list = new List<MonoBehaviour>();
            Gather(go, list);
            if (active) Awaken(list.Cast<Component>().Where(c => !held.Contains(c)).ToList());
            foreach (var mb in list)
            {
                if (!mb || !mb.awoken || !mb.behaviourEnabled) continue;
                if (active && !mb.onEnabledCalled) { mb.onEnabledCalled = true; Message(mb, "OnEnable"); }
                else if (!active && mb.onEnabledCalled) { mb.onEnabledCalled = false; mb.StopAllCoroutines(); Message(mb, "OnDisable"); }
            }
        }

        static void Gather(GameObject go, List<MonoBehaviour> list)
        {
            foreach (var c in go.components) if (c is MonoBehaviour mb) list.Add(mb);
            foreach (var t in go.transform.children) if (t.gameObject.activeSelf) Gather(t.gameObject, list);
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (!(b is MonoBehaviour mb)) return;
            if (value && !mb.onEnabledCalled) { mb.onEnabledCalled = true; Message(mb, "OnEnable"); }
            else if (!value && mb.onEnabledCalled) { mb.onEnabledCalled = false; Message(mb, "OnDisable"); }
        }

        internal static void ScheduleDestroy(Object obj, float t) { toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        public static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.Children()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                go.transform.destroyed = true;
                Unregister(go.transform);
                Objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour mb)
                {
                    if (mb.onEnabledCalled) { mb.onEnabledCalled = false; Message(mb, "OnDisable"); }
                    mb.StopAllCoroutines(); mb.invokes.Clear();
                    if (mb.awoken) Message(mb, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                Unregister(c);
            }
            obj.destroyed = true;
        }

        static void Each(string name)
        {
            foreach (var pair in byType.ToArray())
            {
                if (!typeof(MonoBehaviour).IsAssignableFrom(pair.Key) || FindMethod(pair.Key, name) == null) continue;
                bool hasStart = name == "Start" || FindMethod(pair.Key, "Start") != null;
                foreach (MonoBehaviour mb in pair.Value.ToArray())
                {
                    if (!mb || !mb.awoken || !mb.behaviourEnabled || !mb.gameObject.activeInHierarchy) continue;
                    if (name == "Start") { if (mb.started) continue; mb.started = true; }
                    else if (hasStart && !mb.started) continue;
                    Message(mb, name);
                }
            }
        }

        static void Resume(Coroutine.Wait phase)
        {
            foreach (var mb in scheduled.ToArray())
                if (mb.coroutines.Count > 0)
                    foreach (var co in mb.coroutines.ToArray()) if (mb && co.Ready(phase)) co.Step();
        }

        static void RunInvokes()
        {
            foreach (var mb in scheduled.ToArray())
            {
                if (!mb || mb.invokes.Count == 0 || !mb.isActiveAndEnabled) continue;
                foreach (var inv in mb.invokes.ToArray())
                {
                    if (Time.time < inv.at || !mb) continue;
                    if (inv.repeat > 0) inv.at += inv.repeat; else mb.invokes.Remove(inv);
                    var m = FindMethod(mb.GetType(), inv.name);
                    if (m != null) Call(mb, m, null); else Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + inv.name + " couldn't be called.");
                }
            }
            scheduled.RemoveAll(mb => !mb || mb.coroutines.Count == 0 && mb.invokes.Count == 0);
        }

        static void MouseEvents()
        {
            GameObject hit = null;
            var cam = Camera.main;
            var ray = cam != null ? cam.ScreenPointToRay(Input.mousePosition) : new Ray(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -1000f), Vector3.forward);
            if (Physics.Raycast(ray, out RaycastHit h)) hit = h.collider.gameObject;
            const SendMessageOptions quiet = SendMessageOptions.DontRequireReceiver;
            if (hit != mouseOver)
            {
                if (mouseOver) mouseOver.SendMessage("OnMouseExit", quiet);
                mouseOver = hit;
                if (hit) hit.SendMessage("OnMouseEnter", quiet);
            }
            if (hit) hit.SendMessage("OnMouseOver", quiet);
            if (Input.GetMouseButtonDown(0) && hit) { mouseDownOn = hit; hit.SendMessage("OnMouseDown", quiet); }
            if (Input.GetMouseButtonUp(0) && mouseDownOn)
            {
                mouseDownOn.SendMessage("OnMouseUp", quiet);
                if (hit == mouseDownOn) hit.SendMessage("OnMouseUpAsButton", quiet);
                mouseDownOn = null;
            }
        }

        // One frame of the player loop.
        public static void Step()
        {
            Time.Advance(FrameTime);
            Each("Start");
            // Fixed steps per frame have no cap here, unlike Unity's Time.maximumDeltaTime, so a
            // large FrameTime runs every owed FixedUpdate inside one Step.
            while (fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Each("FixedUpdate");
                AfterFixedUpdate?.Invoke();
                Resume(Coroutine.Wait.Fixed);
                Time.inFixedStep = false;
            }
            MouseEvents();
            BeforeUpdate?.Invoke();
            Each("Update");
            AfterUpdate?.Invoke(); // tweens tick here, in Update, before coroutines resume
            Resume(Coroutine.Wait.Frame);
            RunInvokes();
            Each("LateUpdate");
            // End-of-frame coroutines resume straight after LateUpdate, since nothing is rendered
            // here; Unity resumes them after the frame is rendered.
            Resume(Coroutine.Wait.EndOfFrame);
            foreach (var d in toDestroy.ToArray()) if (Time.time >= d.Value) { toDestroy.Remove(d); DestroyNow(d.Key); }
            FrameEnd?.Invoke();
            foreach (var op in operations.ToArray()) op.Advance();
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; SceneManagement.SceneManager.Load(s); }
        }

        public static void RunFor(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        public static void Broadcast(string message, object arg)
        {
            foreach (var go in Objects.ToArray())
                if (go && go.activeInHierarchy) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        static readonly Type[] display = { typeof(GameObject), typeof(Transform), typeof(RectTransform), typeof(Sprite), typeof(Texture2D) };

        // Fields ("Type.Field") that a scene leaves empty because the game's own code fills them.
        public static readonly HashSet<string> LeftEmpty = new HashSet<string>();

        // The missing art: a display field the builder left empty gets a blank object under a blank parent of its own.
        public static void FillPlaceholders(Component c, Transform inside = null)
        {
            if (c.GetType().Assembly == typeof(Object).Assembly) return;
            foreach (var f in Cloner.Fields(c.GetType(), typeof(MonoBehaviour)))
            {
                if (!Cloner.IsSerialized(f) || f.GetValue(c) is Object o && o || LeftEmpty.Contains(c.GetType().Name + "." + f.Name)) continue;
                var t = f.FieldType;
                if (t == typeof(Sprite)) { f.SetValue(c, Sprite.Blank(f.Name)); continue; }
                if (t == typeof(Texture2D)) { f.SetValue(c, new Texture2D(1, 1) { name = f.Name }); continue; }
                bool engineComponent = typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly && !t.IsAbstract && !t.IsInterface;
                if (!engineComponent && t != typeof(GameObject)) continue;
                var panel = new GameObject(f.Name + " (placeholder parent)", typeof(RectTransform)) { placeholderOwner = c.gameObject };
                var go = new GameObject(f.Name, typeof(RectTransform));
                go.transform.SetParent(panel.transform, false);
                if (inside != null) { panel.transform.SetParent(inside, false); foreach (var pt in panel.GetComponentsInChildren<Transform>(true)) { pt.gameObject.asset = true; Objects.Remove(pt.gameObject); } }
                if (t == typeof(GameObject)) f.SetValue(c, go);
                else if (typeof(Transform).IsAssignableFrom(t)) f.SetValue(c, go.transform);
                else f.SetValue(c, go.GetComponent(t) ?? go.AddComponent(t));
            }
        }
    }
}
