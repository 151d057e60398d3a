// Stand-in for Unity's Input: the host queues what the player does, Input reads the current frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Comma = 44, Minus = 45, Period = 46,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308
    }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public TouchPhase phase { get; internal set; }
        public int tapCount { get; internal set; }
    }

    public static class Input
    {
        static readonly bool[] _Held = new bool[3];
        static readonly bool[] _Down = new bool[3];
        static readonly bool[] _Up = new bool[3];
        static Vector3 _MousePosition;
        static Vector3 _MouseDelta;
        static readonly HashSet<KeyCode> _KeysHeld = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _KeysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _KeysUp = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) { return _KeysHeld.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return _KeysDown.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return _KeysUp.Contains(key); }

        public static bool GetKey(string name) { return GetKey(KeyOf(name)); }

        public static bool GetKeyDown(string name) { return GetKeyDown(KeyOf(name)); }

        public static bool GetKeyUp(string name) { return GetKeyUp(KeyOf(name)); }

        /// <summary>Key names as Unity writes them: "a", "1", ",", "space", "left shift", …</summary>
        static KeyCode KeyOf(string name)
        {
            if (name.Length == 1 && char.IsLetter(name[0])) return (KeyCode)char.ToLowerInvariant(name[0]);
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            switch (name)
            {
                case ",": return KeyCode.Comma;
                case ".": return KeyCode.Period;
                case "-": return KeyCode.Minus;
                case "space": return KeyCode.Space;
                case "return": return KeyCode.Return;
                case "escape": return KeyCode.Escape;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "left shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
            }
            // An unknown name gives KeyCode.None here, so GetKey returns false, where Unity throws
            // an ArgumentException.
            return KeyCode.None;
        }

        /// <summary>Horizontal/Vertical from the arrow and WASD keys; Mouse X/Y from this frame's mouse move.</summary>
        public static float GetAxis(string axisName)
        {
            // Keys give -1, 0 or 1 at once, without the gravity and sensitivity smoothing Unity
            // applies to these axes. An unknown axis name falls through to 0 instead of the
            // ArgumentException Unity throws.
            switch (axisName)
            {
                case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1 : 0);
                case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1 : 0);
                case "Mouse X": return _MouseDelta.x * 0.1f;
                case "Mouse Y": return _MouseDelta.y * 0.1f;
            }
            return 0;
        }

        internal static void Key(KeyCode key, bool down)
        {
            if (down)
            {
                if (_KeysHeld.Add(key)) _KeysDown.Add(key);
            }
            else if (_KeysHeld.Remove(key)) _KeysUp.Add(key);
        }
        static readonly List<Touch> _Touches = new List<Touch>();
        internal static readonly List<Event> _GUIEvents = new List<Event>();

        /// <summary>Screen coordinates, origin bottom left.</summary>
        public static Vector3 mousePosition { get { return _MousePosition; } }

        public static bool GetMouseButton(int button) { return _Held[button]; }

        public static bool GetMouseButtonDown(int button) { return _Down[button]; }

        public static bool GetMouseButtonUp(int button) { return _Up[button]; }

        public static Touch[] touches { get { return _Touches.ToArray(); } }

        public static int touchCount { get { return _Touches.Count; } }

        public static Touch GetTouch(int index) { return _Touches[index]; }

        static bool IsTouchPlatform
        {
            get { return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android; }
        }

        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                _Down[i] = false;
                _Up[i] = false;
            }
            // An ended touch is gone; a held one stays, stationary.
            for (int i = _Touches.Count - 1; i >= 0; i--)
            {
                Touch t = _Touches[i];
                if (t.phase == TouchPhase.Ended) _Touches.RemoveAt(i);
                else
                {
                    t.phase = TouchPhase.Stationary;
                    t.deltaPosition = Vector2.zero;
                    _Touches[i] = t;
                }
            }
            _GUIEvents.Clear();
            _KeysDown.Clear();
            _KeysUp.Clear();
            _MouseDelta = Vector3.zero;
        }

        /// <summary>
        /// The pointer at a GUI point (origin top left): finger 0 on the touch platforms, the left
        /// mouse button elsewhere; the mouse also gives the matching IMGUI event.
        /// </summary>
        internal static void Pointer(Vector2 guiPoint, TouchPhase phase)
        {
            Vector2 screen = new Vector2(guiPoint.x, Screen.height - guiPoint.y);
            if (IsTouchPlatform)
            {
                Touch old = _Touches.Count > 0 ? _Touches[0] : new Touch();
                Touch t = new Touch
                {
                    fingerId = 0,
                    position = screen,
                    deltaPosition = phase == TouchPhase.Began ? Vector2.zero : screen - old.position,
                    phase = phase,
                    tapCount = 1
                };
                if (_Touches.Count > 0) _Touches[0] = t;
                else _Touches.Add(t);
                return;
            }
            _MouseDelta = phase == TouchPhase.Began ? Vector3.zero : (Vector3)screen - _MousePosition;
            _MousePosition = screen;
            EventType type = EventType.MouseDrag;
            if (phase == TouchPhase.Began)
            {
                _Held[0] = _Down[0] = true;
                type = EventType.MouseDown;
            }
            else if (phase == TouchPhase.Ended)
            {
                _Held[0] = false;
                _Up[0] = true;
                type = EventType.MouseUp;
            }
            _GUIEvents.Add(new Event(type) { _ScreenPosition = guiPoint });
        }

        internal static void Type(string text)
        {
            foreach (char c in text) _GUIEvents.Add(new Event(EventType.KeyDown) { character = c });
        }

        internal static void Reset()
        {
            BeginFrame();
            _Touches.Clear();
            _KeysHeld.Clear();
            for (int i = 0; i < 3; i++) _Held[i] = false;
        }
    }
}
