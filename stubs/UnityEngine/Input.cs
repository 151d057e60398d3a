// Stand-in for Unity's Input: the host queues what the player does, Input reads the current frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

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
            for (int i = 0; i < 3; i++) _Held[i] = false;
        }
    }
}
