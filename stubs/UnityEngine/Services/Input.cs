// Stand-in for the Unity engine (UnityEngine.Input): keys, mouse and touches as the start or a test
// sets them through UnityEngine.StandIn.Player (PressKey, SetMouse, SetTouches...). A press or release
// shows in GetKeyDown/GetKeyUp until the frame after it ends (likewise the mouse move and scroll).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Comma = 44,
        A = 97,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        H = 104,
        I = 105,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Home = 278,
        F1 = 282,
        F2 = 283,
        F5 = 286,
        F11 = 292,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        RightCommand = 309,
        LeftCommand = 310,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325,
        JoystickButton0 = 330
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        // Each change is stamped with Player.FrameCount, which counts the frames ended: a stamp equal
        // to it means "changed since the last frame ended".
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly Dictionary<KeyCode, int> pressedAt = new Dictionary<KeyCode, int>();
        private static readonly Dictionary<KeyCode, int> releasedAt = new Dictionary<KeyCode, int>();
        private static readonly bool[] buttonHeld = new bool[3];
        private static readonly int[] buttonPressedAt = new int[3];
        private static readonly int[] buttonReleasedAt = new int[3];
        private static Vector3 mouse;
        private static Vector3 mouseBefore;
        private static int mouseMovedAt = -1;
        private static Vector2 scroll;
        private static int scrolledAt = -1;
        private static readonly List<Touch> touchList = new List<Touch>();
        private static int touchesSetAt = -1;

        private static bool ThisFrame(int stamp) => stamp == StandIn.Player.FrameCount;

        // Mouse0..Mouse2 are the mouse buttons, as in the engine.
        public static bool GetKey(KeyCode key) => IsMouse(key) ? GetMouseButton(key - KeyCode.Mouse0) : held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => IsMouse(key) ? GetMouseButtonDown(key - KeyCode.Mouse0) : pressedAt.TryGetValue(key, out int stamp) && ThisFrame(stamp);
        public static bool GetKeyUp(KeyCode key) => IsMouse(key) ? GetMouseButtonUp(key - KeyCode.Mouse0) : releasedAt.TryGetValue(key, out int stamp) && ThisFrame(stamp);

        private static bool IsMouse(KeyCode key) => key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2;

        public static bool GetMouseButton(int button) => buttonHeld[button];
        public static bool GetMouseButtonDown(int button) => ThisFrame(buttonPressedAt[button]);
        public static bool GetMouseButtonUp(int button) => ThisFrame(buttonReleasedAt[button]);

        public static Vector3 mousePosition => mouse;
        public static Vector2 mouseScrollDelta => ThisFrame(scrolledAt) ? scroll : default;

        public static int touchCount => CurrentTouches().Count;
        public static Touch[] touches => CurrentTouches().ToArray();
        public static Touch GetTouch(int index) => CurrentTouches()[index];

        /// <summary>The mouse axes are the move since the last frame (0.1 a pixel), the key axes -1, 0 or 1.</summary>
        public static float GetAxis(string axisName)
        {
            Vector3 move = ThisFrame(mouseMovedAt) ? mouse - mouseBefore : default;
            switch (axisName)
            {
                case "Mouse X": return move.x * 0.1f;
                case "Mouse Y": return move.y * 0.1f;
                case "Mouse ScrollWheel": return mouseScrollDelta.y * 0.1f;
                case "Horizontal": return Direction(KeyCode.RightArrow, KeyCode.D) - Direction(KeyCode.LeftArrow, KeyCode.A);
                case "Vertical": return Direction(KeyCode.UpArrow, KeyCode.W) - Direction(KeyCode.DownArrow, KeyCode.S);
                default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        public static float GetAxisRaw(string axisName) => GetAxis(axisName);

        private static float Direction(KeyCode arrow, KeyCode letter) => held.Contains(arrow) || held.Contains(letter) ? 1f : 0f;

        /// <summary>After the frame they were set for, Began and Moved touches are Stationary and ended ones gone.</summary>
        private static List<Touch> CurrentTouches()
        {
            if (!ThisFrame(touchesSetAt))
            {
                touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
                for (int i = 0; i < touchList.Count; i++)
                {
                    var touch = touchList[i];
                    touch.phase = TouchPhase.Stationary;
                    touch.deltaPosition = default;
                    touchList[i] = touch;
                }
            }
            return touchList;
        }

        internal static void SetKey(KeyCode key, bool down)
        {
            if (down ? held.Add(key) : held.Remove(key))
            {
                (down ? pressedAt : releasedAt)[key] = StandIn.Player.FrameCount;
            }
        }

        internal static void SetMouseButton(int button, bool down)
        {
            if (buttonHeld[button] != down)
            {
                buttonHeld[button] = down;
                (down ? buttonPressedAt : buttonReleasedAt)[button] = StandIn.Player.FrameCount;
            }
        }

        internal static void SetMousePosition(Vector2 position)
        {
            if (!ThisFrame(mouseMovedAt))
            {
                mouseBefore = mouse;
            }
            mouse = new Vector3(position.x, position.y, 0f);
            mouseMovedAt = StandIn.Player.FrameCount;
        }

        internal static void SetScroll(Vector2 delta)
        {
            scroll = delta;
            scrolledAt = StandIn.Player.FrameCount;
        }

        internal static void SetTouches(Touch[] touches)
        {
            touchList.Clear();
            touchList.AddRange(touches);
            touchesSetAt = StandIn.Player.FrameCount;
        }

        internal static void ResetState()
        {
            held.Clear();
            pressedAt.Clear();
            releasedAt.Clear();
            Array.Clear(buttonHeld, 0, buttonHeld.Length);
            Array.Fill(buttonPressedAt, -1);
            Array.Fill(buttonReleasedAt, -1);
            mouse = mouseBefore = default;
            mouseMovedAt = scrolledAt = touchesSetAt = -1;
            touchList.Clear();
        }
    }

    public static class TouchScreenKeyboard
    {
        public static bool visible => StandIn.Player.TouchScreenKeyboardVisible;
    }
}
