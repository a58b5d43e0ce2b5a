// Stand-in for Unity's SceneManager, AsyncOperation, Resources and TextAsset (no engine here):
// scenes are built in code by builders that the host registers; prefabs come from the host, text from the Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public int handle { get; internal set; }
        public bool isLoaded { get { return handle != 0; } }
        public bool IsValid() { return handle != 0; }
        public GameObject[] GetRootGameObjects() { int h = handle; return EngineLoop.Objects.Where(g => g.transform.parent == null && g.scene == h).ToArray(); }
    }

    public static class SceneManager
    {
        static readonly List<string> names = new List<string>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static Scene active;
        static int handles;

        public static void Register(string name, Action builder) { if (!names.Contains(name)) names.Add(name); builders[name] = builder; }
        public static bool IsRegistered(string name) { return builders.ContainsKey(name); }
        public static Scene GetActiveScene() { return active; }
        public static int sceneCountInBuildSettings { get { return names.Count; } }
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// The mode argument is ignored, so an Additive load still unloads everything not kept, as
        /// Single does. Unity keeps the loaded scenes in Additive mode.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) { Check(name); EngineLoop.pendingScene = name; }
        public static void LoadScene(int index, LoadSceneMode mode = LoadSceneMode.Single) { LoadScene(names[index], mode); }
        /// <summary>
        /// The mode is ignored here as well, so the async load always replaces the scene.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single) { Check(name); return new AsyncOperation(name); }
        public static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode = LoadSceneMode.Single) { return LoadSceneAsync(names[index], mode); }

        static void Check(string name) { if (!builders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); }

        // Destroys what DontDestroyOnLoad did not keep, builds the scene, then lets Awake run.
        public static void Load(string name)
        {
            Check(name);
            foreach (var go in EngineLoop.Objects.ToArray())
                if (go && go.transform.parent == null && !go.Kept) EngineLoop.DestroyNow(go);
            active = new Scene { name = name, buildIndex = names.IndexOf(name), handle = ++handles };
            Debug.Log("[scene] " + name);
            EngineLoop.BeginHold();
            try { builders[name](); }
            finally { EngineLoop.EndHold(); }
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        readonly string scene;
        public float progress { get; private set; }
        public bool isDone { get; private set; }
        public bool allowSceneActivation = true;
        public int priority;
        public event Action<AsyncOperation> completed;

        internal AsyncOperation(string scene) { this.scene = scene; if (scene != null) EngineLoop.operations.Add(this); else { isDone = true; progress = 1; } }
        public AsyncOperation() : this(null) { }

        internal void Advance()
        {
            if (progress < 0.9f) { progress = Mathf.Min(0.9f, progress + 0.3f); return; }
            if (!allowSceneActivation) return;
            EngineLoop.operations.Remove(this);
            SceneManagement.SceneManager.Load(scene);
            progress = 1; isDone = true;
            completed?.Invoke(this);
        }
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; bytes = System.Text.Encoding.UTF8.GetBytes(text); }
        public string text { get; private set; } = "";
        public byte[] bytes { get; private set; } = new byte[0];
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// This only calls new T(). Unity's CreateInstance needs no public constructor and runs
        /// Awake and OnEnable on the new instance, and neither happens here.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        // The host registers the prefabs; they are kept inactive and out of the scenes, as assets are.
        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
            if (!(asset is GameObject go)) return;
            var tree = go.GetComponentsInChildren<Transform>(true);
            foreach (var t in tree) { t.gameObject.asset = true; EngineLoop.Objects.Remove(t.gameObject); }
            foreach (var t in tree) foreach (var c in t.gameObject.components.ToArray()) EngineLoop.FillPlaceholders(c, t);
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            if (assets.TryGetValue(path, out var a) && type.IsInstanceOfType(a)) return a;
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            foreach (var ext in new[] { ".txt", ".json", ".bytes", ".csv", ".xml", "" })
            {
                var file = Path.Combine(Folder, path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(path) };
            }
            return null;
        }
        /// <summary>
        /// Nothing is unloaded: the returned operation is already done, with progress 1.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}
