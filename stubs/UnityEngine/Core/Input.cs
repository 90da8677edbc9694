// Stand-in for UnityEngine.Input: key, mouse and axis state set by the host for the current frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9
    }

    public static class Input
    {
        static readonly HashSet<string> s_held = new HashSet<string>(), s_down = new HashSet<string>(), s_up = new HashSet<string>();
        static readonly HashSet<string> s_nextDown = new HashSet<string>(), s_nextUp = new HashSet<string>();
        static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        public static Vector3 mousePosition { get; set; }
        public static bool anyKey => s_held.Count > 0;
        public static bool anyKeyDown => s_down.Count > 0;
        /// <summary>
        /// Always empty here, while Unity gives the characters typed this frame.
        /// </summary>
        public static string inputString => "";

        internal static void Reset() { s_held.Clear(); s_down.Clear(); s_up.Clear(); s_nextDown.Clear(); s_nextUp.Clear(); s_axes.Clear(); mousePosition = Vector3.zero; }
        internal static void BeginFrame()
        {
            s_down.Clear(); s_up.Clear();
            foreach (string k in s_nextDown) { s_down.Add(k); s_held.Add(k); }
            foreach (string k in s_nextUp) { s_up.Add(k); s_held.Remove(k); }
            s_nextDown.Clear(); s_nextUp.Clear();
        }
        internal static void Press(string key) { s_nextDown.Add(key); }
        internal static void Release(string key) { s_nextUp.Add(key); }
        internal static void SetAxis(string axis, float value) { s_axes[axis] = value; }
        /// <summary>
        /// Key names are the lowercased KeyCode names, such as "uparrow", whereas Unity's string
        /// name for that key is "up".
        /// </summary>
        static string Name(KeyCode k) { return k.ToString().ToLowerInvariant(); }

        public static bool GetKey(KeyCode key) { return s_held.Contains(Name(key)); }
        public static bool GetKey(string name) { return s_held.Contains(name.ToLowerInvariant()); }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(Name(key)); }
        public static bool GetKeyDown(string name) { return s_down.Contains(name.ToLowerInvariant()); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(Name(key)); }
        public static bool GetKeyUp(string name) { return s_up.Contains(name.ToLowerInvariant()); }
        /// <summary>
        /// Buttons here are plain key names. Unity reads buttons set up in the Input Manager and
        /// throws for one that is not set up.
        /// </summary>
        public static bool GetButton(string name) { return GetKey(name); }
        public static bool GetButtonDown(string name) { return GetKeyDown(name); }
        public static bool GetButtonUp(string name) { return GetKeyUp(name); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static float GetAxis(string axisName) { return s_axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
    }
}
