// Stand-in for Unity's Screen, Resolution, Cursor, SystemInfo, RuntimePlatform and SystemLanguage (no engine here)
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        public static Resolution[] resolutions => new[] { new Resolution { width = 1280, height = 720, refreshRate = 60 }, currentResolution };

        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class SystemInfo
    {
        public static string operatingSystem => RuntimeInformation.OSDescription;
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer }

    public enum SystemLanguage { English, French, German, Spanish, Dutch, Italian, Portuguese, Unknown }
}
