// Stand-in for Unity's Input, Touch and TouchPhase (no engine here): the host sets keys, buttons, mouse and touches between frames
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static Vector3 lastFrameMouse;
        static string typed = "";

        static Input() { EngineLoop.FrameEnd += () => { down.Clear(); up.Clear(); typed = ""; lastFrameMouse = mousePosition; }; }

        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;

        public static void SetKey(KeyCode k, bool isDown)
        {
            if (isDown && held.Add(k)) { down.Add(k); typed += Typed(k); }
            else if (!isDown && held.Remove(k)) up.Add(k);
        }

        public static void SetMouseButton(int button, bool isDown) => SetKey(KeyCode.Mouse0 + button, isDown);

        static string Typed(KeyCode k)
        {
            if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9 || k >= KeyCode.A && k <= KeyCode.Z || k == KeyCode.Space) return ((char)k).ToString();
            if (k >= KeyCode.Keypad0 && k <= KeyCode.Keypad9) return ((char)('0' + (k - KeyCode.Keypad0))).ToString();
            return k == KeyCode.Return || k == KeyCode.KeypadEnter ? "\n" : k == KeyCode.Backspace ? "\b" : "";
        }

        static KeyCode Parse(string name)
        {
            if (name.Length == 1 && char.IsLetterOrDigit(name[0])) return (KeyCode)char.ToLowerInvariant(name[0]);
            return Enum.TryParse(name.Replace(" ", ""), true, out KeyCode k) ? k : throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        public static bool GetKey(KeyCode k) => held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => up.Contains(k);
        public static bool GetKey(string name) => GetKey(Parse(name));
        public static bool GetKeyDown(string name) => GetKeyDown(Parse(name));
        public static bool GetKeyUp(string name) => GetKeyUp(Parse(name));
        public static bool GetMouseButton(int b) => GetKey(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonDown(int b) => GetKeyDown(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonUp(int b) => GetKeyUp(KeyCode.Mouse0 + b);

        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => down.Count > 0;
        public static string inputString => typed;

        public static int touchCount => touches.Length;
        public static Touch GetTouch(int i) => touches[i];

        public static float GetAxis(string axis) =>
            axis == "Mouse X" ? (mousePosition.x - lastFrameMouse.x) * 0.1f :
            axis == "Mouse Y" ? (mousePosition.y - lastFrameMouse.y) * 0.1f : 0f;
    }
}
