// Stand-in for Unity's Application, Time, Debug and inspector attributes (no engine here).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string companyName = "DefaultCompany";
        public static string productName = "Game";
        public static string identifier = "com.DefaultCompany.Game";
        public static string version = "1.0";
        public static bool isEditor;
        public static bool isPlaying = true;
        public static bool isMobilePlatform;
        public static bool runInBackground;
        public static int targetFrameRate = -1;
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string persistentDataPath
        {
            get
            {
                var home = Environment.GetEnvironmentVariable("HOME") ?? Path.GetTempPath();
                return Path.Combine(home, ".config", "unity3d", companyName, productName);
            }
        }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static event Action<string> UrlOpened;

        /// <summary>
        /// Only prints the URL and raises UrlOpened; Unity instead opens it with the system's
        /// default handler.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); UrlOpened?.Invoke(url); }

        // Ends the run: OnApplicationQuit on every live script, then the host stops its loop.
        public static void Quit()
        {
            if (EngineLoop.QuitRequested) return;
            Debug.Log("[Application.Quit]");
            EngineLoop.Broadcast("OnApplicationQuit", null);
            EngineLoop.QuitRequested = true;
        }
    }

    public static class Time
    {
        static float frameDelta;
        internal static bool inFixedStep;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Grows only by the dt passed to Advance, not by the wall clock as Unity's
        /// realtimeSinceStartup does.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        /// <summary>
        /// Equals time and is never reset by a scene load, unlike Unity, where it counts from the
        /// last load.
        /// </summary>
        public static float timeSinceLevelLoad { get { return time; } }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// The scaled frame delta as it is, with none of the smoothing Unity applies.
        /// </summary>
        public static float smoothDeltaTime { get { return frameDelta; } }
        public static float fixedDeltaTime = 0.02f;
        /// <summary>
        /// Follows time directly rather than stepping by fixedDeltaTime as Unity's fixedTime does.
        /// </summary>
        public static float fixedTime { get { return time; } }
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            frameDelta = dt * timeScale;
            time += frameDelta;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get; set; }
        public static bool Quiet;
        public static event Action<string> Logged;
        static void Write(string prefix, object message)
        {
            var line = prefix + message;
            Logged?.Invoke(line);
            if (!Quiet) Console.WriteLine(line);
        }
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        /// <summary>
        /// Draws nothing; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
        public static void Assert(bool condition, object message = null) { if (!condition) Write("Assertion failed: ", message); }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines = 3, int maxLines = 3) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type a, Type b = null, Type c = null) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string item) { } }
}
