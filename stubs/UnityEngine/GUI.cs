// Stand-in for Unity's immediate-mode GUI: events with hit-testing through GUI.matrix, and a
// record of what the Repaint pass drew (EngineHost.Drawn). Nothing is rendered.
using System;

namespace UnityEngine
{
    public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3, KeyDown = 4, Repaint = 7, Layout = 8, Used = 12 }

    public enum FocusType { Native, Keyboard, Passive }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public sealed class Event
    {
        internal Vector2 _ScreenPosition;

        public Event(EventType type) { this.type = type; }

        public static Event current { get; internal set; }

        public EventType type { get; set; }

        public char character { get; set; }

        /// <summary>In the space of the current GUI.matrix.</summary>
        public Vector2 mousePosition
        {
            get { return GUI.matrix.inverse.MultiplyPoint(_ScreenPosition); }
        }

        /// <summary>
        /// Returns the event's type for every control ID, while Unity's version filters it by
        /// control, for instance hiding mouse events from controls other than the hot one.
        /// </summary>
        public EventType GetTypeForControl(int controlID) { return type; }

        public void Use() { type = EventType.Used; }
    }

    /// <summary>A blank placeholder: 64 by 64 unless made with a size.</summary>
    public class Texture : Object
    {
        public int width = 64;
        public int height = 64;
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Font : Object { }

    public class RectOffset
    {
        public RectOffset() { }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int left;
        public int right;
        public int top;
        public int bottom;
    }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public string name = "";
        public Font font;
        public bool wordWrap;
        public TextAnchor alignment;
        public RectOffset padding = new RectOffset();
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public GUIStyleState onHover = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public GUIStyleState onActive = new GUIStyleState();
        public GUIStyleState onNormal = new GUIStyleState();
        public GUIStyleState focused = new GUIStyleState();
        public GUIStyleState onFocused = new GUIStyleState();
        public int fontSize;
        public float fixedWidth;
        public float fixedHeight;
        public bool stretchWidth;
        public bool stretchHeight;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            font = other.font;
            wordWrap = other.wordWrap;
            alignment = other.alignment;
            padding = other.padding;
            normal = other.normal;
            hover = other.hover;
            onHover = other.onHover;
            active = other.active;
            onActive = other.onActive;
            onNormal = other.onNormal;
            focused = other.focused;
            onFocused = other.onFocused;
            fontSize = other.fontSize;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
            stretchWidth = other.stretchWidth;
            stretchHeight = other.stretchHeight;
        }

        public static GUIStyle none { get { return new GUIStyle(); } }
    }

    public class GUIContent
    {
        public string text;
        public Texture image;
        public string tooltip;

        public GUIContent() { }

        public GUIContent(string text) { this.text = text; }

        public GUIContent(Texture image, string tooltip)
        {
            this.image = image;
            this.tooltip = tooltip;
        }
    }

    public class GUISkin
    {
        public GUIStyle horizontalSlider = new GUIStyle { name = "horizontalslider" };
        public GUIStyle horizontalSliderThumb = new GUIStyle { name = "horizontalsliderthumb" };
        public GUIStyle verticalSlider = new GUIStyle { name = "verticalslider" };
        public GUIStyle verticalSliderThumb = new GUIStyle { name = "verticalsliderthumb" };
        public GUIStyle toggle = new GUIStyle { name = "toggle" };
    }

    public static class GUIUtility
    {
        internal static int _NextID;

        public static int hotControl;

        public static int keyboardControl;

        /// <summary>Numbered in call order through all OnGUI calls of an event, so a control has the same ID in every pass.</summary>
        public static int GetControlID(FocusType focus) { return ++_NextID; }
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static GUISkin skin = new GUISkin();

        /// <summary>Each OnGUI call starts with the identity matrix and white colour.</summary>
        internal static void BeginPass()
        {
            matrix = Matrix4x4.identity;
            color = Color.white;
        }

        static Event E { get { return Event.current ?? new Event(EventType.Used); } }

        static bool Hit(Rect r)
        {
            return r.Contains(E.mousePosition);
        }

        static void Record(string kind, Rect r, string text, Texture texture)
        {
            if (E.type != EventType.Repaint) return;
            Vector3 a = matrix.MultiplyPoint(new Vector3(r.x, r.y, 0));
            Vector3 b = matrix.MultiplyPoint(new Vector3(r.xMax, r.yMax, 0));
            EngineHost.Drawn.Add(new GUIRecord
            {
                Kind = kind,
                Rect = new Rect(a.x, a.y, b.x - a.x, b.y - a.y),
                Text = text,
                Texture = texture == null ? null : texture.name
            });
        }

        /// <summary>True on the MouseUp inside its rect.</summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            // The style is ignored here, and in the other Button overload that takes one; Unity
            // draws the button with it.
            return PressButton(position, text, null);
        }

        public static bool Button(Rect position, string text)
        {
            return PressButton(position, text, null);
        }

        public static bool Button(Rect position, Texture image, GUIStyle style)
        {
            return PressButton(position, null, image);
        }

        /// <summary>
        /// Any MouseUp inside the rect counts, wherever the press began. Unity's button returns
        /// true only when the press also started on it, which it tracks through hotControl.
        /// </summary>
        static bool PressButton(Rect position, string text, Texture image)
        {
            GUIUtility.GetControlID(FocusType.Passive);
            Record("Button", position, text, image);
            if (E.type == EventType.MouseUp && Hit(position))
            {
                E.Use();
                return true;
            }
            return false;
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Record("Label", position, text, null);
        }

        public static void Label(Rect position, string text)
        {
            Record("Label", position, text, null);
        }

        public static void Label(Rect position, Texture image)
        {
            Record("Label", position, null, image);
        }

        /// <summary>True after a click inside flips it.</summary>
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
        {
            return PressButton(position, text, null) ? !value : value;
        }

        static readonly System.Collections.Generic.Stack<Matrix4x4> _Scrolls = new System.Collections.Generic.Stack<Matrix4x4>();

        /// <summary>The view's content is drawn at the position, moved by the scroll.</summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            // The scroll position comes back unchanged and nothing clips the content, so neither
            // dragging nor the wheel ever scrolls. Both alwaysShow flags are ignored. Unity's
            // scroll view lets the user change the position and clips the content to position.
            _Scrolls.Push(matrix);
            matrix = matrix * Matrix4x4.TRS(new Vector3(position.x - viewRect.x - scrollPosition.x, position.y - viewRect.y - scrollPosition.y, 0), Quaternion.identity, Vector3.one);
            return scrollPosition;
        }

        public static void EndScrollView()
        {
            if (_Scrolls.Count > 0) matrix = _Scrolls.Pop();
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            DrawTexture(position, image, ScaleMode.StretchToFill);
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
            // The scaleMode is ignored and only the rect is recorded, while Unity fits the image
            // into the rect according to that mode.
            Record("Texture", position, null, image);
        }

        public static string TextField(Rect position, string text, int maxLength)
        {
            string edited = EditText("TextField", position, text, text);
            return edited.Length > maxLength ? edited.Substring(0, maxLength) : edited;
        }

        public static string TextField(Rect position, string text, GUIStyle style)
        {
            return EditText("TextField", position, text, text);
        }

        public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style)
        {
            return EditText("PasswordField", position, password, new string(maskChar, (password ?? "").Length));
        }

        public static string TextArea(Rect position, string text)
        {
            return TextArea(position, text, null);
        }

        public static string TextArea(Rect position, string text, GUIStyle style)
        {
            return EditText("TextArea", position, text, text);
        }

        /// <summary>A click gives the field the keyboard; typed characters go to that field.</summary>
        static string EditText(string kind, Rect position, string text, string shown)
        {
            int id = GUIUtility.GetControlID(FocusType.Keyboard);
            Record(kind, position, shown, null);
            text = text ?? "";
            if (E.type == EventType.MouseDown && Hit(position))
            {
                GUIUtility.keyboardControl = id;
                E.Use();
            }
            else if (E.type == EventType.KeyDown && GUIUtility.keyboardControl == id)
            {
                // Characters are only added at the end, and backspace removes the last one. There
                // is no cursor or selection, unlike Unity's fields, which edit at the cursor.
                text = E.character == '\b' ? (text.Length > 0 ? text.Substring(0, text.Length - 1) : text) : text + E.character;
                E.Use();
            }
            return text;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
        {
            return Slide(position, value, leftValue, rightValue, true);
        }

        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb)
        {
            return Slide(position, value, topValue, bottomValue, false);
        }

        /// <summary>A press inside takes the slider; the value follows the pointer until the release.</summary>
        static float Slide(Rect r, float value, float start, float end, bool horizontal)
        {
            int id = GUIUtility.GetControlID(FocusType.Passive);
            Record(horizontal ? "HorizontalSlider" : "VerticalSlider", r, value.ToString(System.Globalization.CultureInfo.InvariantCulture), null);
            EventType t = E.type;
            if (t == EventType.MouseDown && Hit(r)) GUIUtility.hotControl = id;
            if (GUIUtility.hotControl != id || (t != EventType.MouseDown && t != EventType.MouseDrag && t != EventType.MouseUp)) return value;
            Vector2 p = E.mousePosition;
            float f = horizontal ? (p.x - r.x) / r.width : (p.y - r.y) / r.height;
            if (t == EventType.MouseUp) GUIUtility.hotControl = 0;
            E.Use();
            return start + (end - start) * Mathf.Clamp01(f);
        }

        /// <summary>The cell clicked, in rows of xCount cells.</summary>
        public static int SelectionGrid(Rect position, int selected, GUIContent[] contents, int xCount, GUIStyle style)
        {
            GUIUtility.GetControlID(FocusType.Passive);
            int rows = (contents.Length + xCount - 1) / Math.Max(1, xCount);
            float w = position.width / xCount, h = position.height / Math.Max(1, rows);
            for (int i = 0; i < contents.Length; i++)
            {
                Rect cell = new Rect(position.x + (i % xCount) * w, position.y + (i / xCount) * h, w, h);
                Record("SelectionGrid", cell, contents[i].text, contents[i].image);
                if (E.type == EventType.MouseUp && Hit(cell))
                {
                    E.Use();
                    selected = i;
                }
            }
            return selected;
        }
    }
}
