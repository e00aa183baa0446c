// Stand-in for UnityEngine's Input (the engine is absent here): touches, mouse, keys and axes fed by the host or a test.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum TouchType { Direct = 0, Indirect = 1, Stylus = 2 }

    /// <summary>One finger's state; all members are settable so a host or test can build touches.</summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchType type { get; set; }
        public float pressure { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
    }

    /// <summary>
    /// There is no device: the host or a test sets the state (stand-in-only setters below) and the game reads it.
    /// The state holds until changed. "Down"/"Up" compare with the previous frame's state, which Engine.RunFrame
    /// rolls over at the end of each frame.
    /// </summary>
    public static class Input
    {
        static Touch[] m_Touches = new Touch[0];
        static readonly bool[] mouse = new bool[3], mousePrev = new bool[3];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysPrev = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        // ---- stand-in-only feeding ----

        /// <summary>Stand-in only: the touches of the current frame (kept until set again).</summary>
        public static void SetTouches(params Touch[] current) { m_Touches = current != null ? (Touch[])current.Clone() : new Touch[0]; }

        /// <summary>Stand-in only: holds (true) or releases (false) a mouse button (0 left, 1 right, 2 middle).</summary>
        public static void SetMouseButton(int button, bool pressed) { if (button >= 0 && button < 3) mouse[button] = pressed; }

        /// <summary>Stand-in only: holds or releases a key.</summary>
        public static void SetKey(KeyCode key, bool pressed) { if (pressed) keys.Add(key); else keys.Remove(key); }

        /// <summary>Stand-in only: the value GetAxis/GetAxisRaw return for that axis (e.g. "Mouse X", "Mouse ScrollWheel").</summary>
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        /// <summary>Settable in the stand-in only (pixels, origin bottom-left).</summary>
        public static Vector3 mousePosition { get; set; }

        internal static void EndFrame()
        {
            for (int i = 0; i < 3; i++) mousePrev[i] = mouse[i];
            keysPrev.Clear();
            keysPrev.UnionWith(keys);
        }

        internal static void ResetState()
        {
            m_Touches = new Touch[0];
            for (int i = 0; i < 3; i++) mouse[i] = mousePrev[i] = false;
            keys.Clear();
            keysPrev.Clear();
            axes.Clear();
            mousePosition = Vector3.zero;
        }

        // ---- Unity API ----

        public static int touchCount { get { return m_Touches.Length; } }
        public static Touch[] touches { get { return (Touch[])m_Touches.Clone(); } }
        public static bool touchSupported { get { return true; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool mousePresent { get { return true; } }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= m_Touches.Length) throw new UnityException("Index out of bounds.");
            return m_Touches[index];
        }

        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && mouse[button]; }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && mouse[button] && !mousePrev[button]; }
        public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && !mouse[button] && mousePrev[button]; }

        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !keysPrev.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && keysPrev.Contains(key); }
        public static bool anyKey { get { return keys.Count > 0 || mouse[0] || mouse[1] || mouse[2]; } }

        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
    }
}
