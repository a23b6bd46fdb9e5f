// Stand-in for UnityEngine's Input, Touch, TouchPhase and KeyCode (the engine can't run here): input is fed by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode
    {
        None = 0,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287,
        F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
    }

    public struct Touch
    {
        public Touch(TouchPhase phase, Vector2 position)
        {
            this.phase = phase;
            this.position = position;
        }

        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        static Touch[] s_touches = new Touch[0];
        static readonly bool[] s_wanted = new bool[3];
        static bool[] s_down = new bool[3], s_prev = new bool[3];
        static HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_pendingKeys = new HashSet<KeyCode>();
        static readonly Queue<Action> s_steps = new Queue<Action>();

        public static int touchCount { get { return s_touches.Length; } }
        public static Touch GetTouch(int index) { return s_touches[index]; }
        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButton(int button) { return s_down[button]; }
        public static bool GetMouseButtonDown(int button) { return s_down[button] && !s_prev[button]; }
        public static bool GetMouseButtonUp(int button) { return !s_down[button] && s_prev[button]; }
        public static float GetAxis(string axisName) { return 0f; }
        public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key); }

        // ---- host side

        /// <summary>The touches the game sees from now until changed.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            s_touches = touches ?? new Touch[0];
            // The first touch also drives mouse button 0 and mousePosition, as Unity's
            // simulateMouseWithTouches (on by default) does.
            if (s_touches.Length == 0) return;
            mousePosition = s_touches[0].position;
            s_wanted[0] = s_touches[0].phase != TouchPhase.Ended && s_touches[0].phase != TouchPhase.Canceled;
        }
        public static void ClearTouches() { s_touches = new Touch[0]; }

        /// <summary>GetKeyDown(key) is true during the next frame only.</summary>
        public static void PressKey(KeyCode key) { s_pendingKeys.Add(key); }

        /// <summary>A tap at pos: touch Began (mouse down) next frame, Ended (mouse up) the frame after, then no touch.</summary>
        internal static void QueueTap(Vector2 pos)
        {
            s_steps.Enqueue(() =>
            {
                mousePosition = pos;
                SetTouches(new Touch(TouchPhase.Began, pos));
                s_wanted[0] = true;
            });
            s_steps.Enqueue(() =>
            {
                SetTouches(new Touch(TouchPhase.Ended, pos));
                s_wanted[0] = false;
            });
            s_steps.Enqueue(() =>
            {
                ClearTouches();
                Runtime.tapped = null;
            });
        }

        internal static void BeginFrame()
        {
            if (s_steps.Count > 0) s_steps.Dequeue()();
            s_prev = s_down;
            s_down = (bool[])s_wanted.Clone();
            s_keys = s_pendingKeys;
            s_pendingKeys = new HashSet<KeyCode>();
        }

        internal static void Reset()
        {
            s_touches = new Touch[0];
            Array.Clear(s_wanted, 0, 3);
            s_down = new bool[3];
            s_prev = new bool[3];
            s_keys = new HashSet<KeyCode>();
            s_pendingKeys = new HashSet<KeyCode>();
            s_steps.Clear();
            mousePosition = new Vector3(0f, 0f, 0f);
        }
    }
}
