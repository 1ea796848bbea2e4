// Stand-in for UnityEngine.Input (fed by EngineHost), KeyCode, Touch and Cursor.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static Vector3 s_MousePosition, s_LastMouse, s_MouseDelta;
        internal static float s_Scroll, s_FrameScroll;
        internal static string s_InputString = "";
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>(), s_Release = new HashSet<KeyCode>();
        static readonly bool[] s_Button = new bool[7], s_ButtonDown = new bool[7], s_ButtonUp = new bool[7];

        internal static void Press(KeyCode k)
        {
            if (k >= KeyCode.Mouse0 && k <= KeyCode.Mouse6) { SetButton(k - KeyCode.Mouse0, true); SetButton(k - KeyCode.Mouse0, false); return; }
            s_Down.Add(k); s_Held.Add(k); s_Release.Add(k);
        }
        internal static void SetButton(int b, bool down)
        {
            if (b < 0 || b >= s_Button.Length) return;
            if (down && !s_Button[b]) s_ButtonDown[b] = true;
            if (!down && s_Button[b]) s_ButtonUp[b] = true;
            s_Button[b] = down;
        }
        internal static void BeginFrame()
        {
            s_MouseDelta = s_MousePosition - s_LastMouse;
            s_LastMouse = s_MousePosition;
            s_FrameScroll = s_Scroll;
            s_Scroll = 0;
        }
        internal static void EndFrame()
        {
            s_Down.Clear(); s_Up.Clear();
            foreach (var k in s_Release) { s_Held.Remove(k); s_Up.Add(k); }
            s_Release.Clear();
            Array.Clear(s_ButtonDown, 0, s_ButtonDown.Length); Array.Clear(s_ButtonUp, 0, s_ButtonUp.Length);
            s_InputString = "";
            s_FrameScroll = 0;
        }
        internal static void ResetAll()
        {
            s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_Release.Clear();
            Array.Clear(s_Button, 0, s_Button.Length); Array.Clear(s_ButtonDown, 0, s_ButtonDown.Length); Array.Clear(s_ButtonUp, 0, s_ButtonUp.Length);
            s_MousePosition = s_LastMouse = s_MouseDelta = Vector3.zero; s_Scroll = s_FrameScroll = 0; s_InputString = "";
        }

        public static Vector3 mousePosition => s_MousePosition;
        /// <summary>
        /// Only the vertical scroll is carried: x is always 0 here, while Unity puts horizontal
        /// scrolling in x.
        /// </summary>
        public static Vector2 mouseScrollDelta => new Vector2(0, s_FrameScroll);
        public static string inputString => s_InputString;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];

        public static bool GetMouseButton(int button) => button >= 0 && button < 7 && s_Button[button];
        public static bool GetMouseButtonDown(int button) => button >= 0 && button < 7 && s_ButtonDown[button];
        public static bool GetMouseButtonUp(int button) => button >= 0 && button < 7 && s_ButtonUp[button];

        public static bool GetKey(KeyCode key) => key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6 ? GetMouseButton(key - KeyCode.Mouse0) : s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6 ? GetMouseButtonDown(key - KeyCode.Mouse0) : s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6 ? GetMouseButtonUp(key - KeyCode.Mouse0) : s_Up.Contains(key);

        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse X": return s_MouseDelta.x * 0.1f;
                case "Mouse Y": return s_MouseDelta.y * 0.1f;
                case "Mouse ScrollWheel": return s_FrameScroll * 0.1f;
                // The keyboard axes jump straight to -1, 0 or 1. Pressing both directions gives 0.
                // Unity's GetAxis eases keyboard axes toward that value by the axis gravity and
                // sensitivity; only GetAxisRaw steps at once.
                case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
                case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
            }
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }
    }

    public enum CursorMode { Auto = 0 }

    public static class Cursor
    {
        /// <summary>The texture last set (the stand-in draws no cursor).</summary>
        internal static Texture2D s_Texture;
        /// <summary>
        /// hotspot and cursorMode are ignored here. Unity uses them to place the cursor's click
        /// point and to choose hardware or software drawing.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { s_Texture = texture; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Percent = 37, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftCurlyBracket = 123, Pipe = 124, RightCurlyBracket = 125, Tilde = 126, Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
        AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    }
}
