// Stands in for UnityEngine.Input on a phone: touches and keys set by StandInHost; the mouse follows touch 0.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch? touch;
        static Vector3 lastMouse;
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        internal static void SetTouch(TouchPhase phase, Vector2 position)
        {
            touch = new Touch { phase = phase, position = position };
            lastMouse = position;
        }
        internal static void ClearTouches() { touch = null; lastMouse = Vector3.zero; }
        internal static void PressKey(KeyCode key) { pressed.Add(key); }
        internal static void BeginFrame() { down.Clear(); down.UnionWith(pressed); pressed.Clear(); }
        internal static void EndFrame() { down.Clear(); }

        /// <summary>
        /// At most one touch exists at a time here.
        /// </summary>
        public static int touchCount { get { return touch.HasValue ? 1 : 0; } }
        public static Touch GetTouch(int index)
        {
            if (index != 0 || !touch.HasValue) throw new System.ArgumentException("Index out of bounds.");
            return touch.Value;
        }

        public static Vector3 mousePosition { get { return lastMouse; } }
        public static bool GetMouseButton(int button)
        {
            return button == 0 && touch.HasValue && touch.Value.phase != TouchPhase.Ended && touch.Value.phase != TouchPhase.Canceled;
        }
        /// <summary>
        /// This and GetMouseButtonUp stay true on every frame while the host leaves the touch in
        /// that phase, because frames never change the phase; Unity reports each for a single frame
        /// only.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && touch.HasValue && touch.Value.phase == TouchPhase.Began; }
        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && touch.HasValue && (touch.Value.phase == TouchPhase.Ended || touch.Value.phase == TouchPhase.Canceled);
        }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }
}
