// Stand-in for UnityEngine's Input (the engine is absent here): touches, mouse, keys and axes fed by the host or a test.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }

    public enum TouchType { Direct = 0 }

    /// <summary>One finger's state; all members are settable so a host or test can build touches.</summary>
    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchType type { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        A = 97,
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

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= m_Touches.Length) throw new UnityException("Index out of bounds.");
            return m_Touches[index];
        }

        public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && mouse[button]; }
        public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && mouse[button] && !mousePrev[button]; }
        public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && !mouse[button] && mousePrev[button]; }

        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
    }
}
