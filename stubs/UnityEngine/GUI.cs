// Stand-in for Unity's immediate-mode GUI (plain): every GUI/GUILayout call adds a line (screen
// rect with group offsets applied, text or texture name) to the frame's draw list, which is the
// screen the host reads. A host click applies in the next OnGUI pass.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight,
        MiddleLeft, MiddleCenter, MiddleRight,
        LowerLeft, LowerCenter, LowerRight
    }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public string name = "";
        public Font font;
        public int fontSize;
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
    }

    public class GUISkin : Object
    {
        public Font font;
        public GUIStyle label = new GUIStyle { name = "label" };
        public GUIStyle button = new GUIStyle { name = "button", alignment = TextAnchor.MiddleCenter };
    }

    /// One line of the screen: what was drawn, where (screen pixels, y from the top), and its
    /// text or texture name.
    public class GUIEntry
    {
        public string kind;
        public Rect rect;
        public string text;

        static string N(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }

        public override string ToString()
        {
            return kind + " (" + N(rect.x) + ", " + N(rect.y) + ", " + N(rect.width) + ", "
                + N(rect.height) + ") " + text;
        }
    }

    public static class GUI
    {
        static GUISkin defaultSkin = NewDefaultSkin();
        static GUISkin current = defaultSkin;

        internal static bool inPass;
        internal static List<GUIEntry> drawing = new List<GUIEntry>();
        // Absolute rects of the open groups (the screen at the bottom).
        internal static List<Rect> groups = new List<Rect>();
        internal static bool clicked;      // a click waits to be used in this pass
        internal static float clickX, clickY;
        internal static float layoutY;     // GUILayout's next line

        static GUISkin NewDefaultSkin() { return new GUISkin { name = "GameSkin" }; }

        /// Setting null restores the default skin, as in Unity.
        public static GUISkin skin
        {
            get { return current; }
            set { current = value ?? defaultSkin; }
        }

        internal static void ResetState()
        {
            defaultSkin = NewDefaultSkin();
            current = defaultSkin;
            inPass = false;
            drawing = new List<GUIEntry>();
            groups.Clear();
            clicked = false;
            layoutY = 0;
        }

        internal static void BeginPass()
        {
            inPass = true;
            current = defaultSkin;   // each OnGUI starts with the default skin
            drawing = new List<GUIEntry>();
            groups.Clear();
            groups.Add(new Rect(0, 0, Screen.width, Screen.height));
            layoutY = 0;
        }

        static Rect Top { get { return groups[groups.Count - 1]; } }

        static void Check()
        {
            if (!inPass)
                throw new ArgumentException("You can only call GUI functions from inside OnGUI.");
        }

        static string Quote(string s) { return "\"" + s + "\""; }
        static string Tex(Texture t) { return "tex:" + (t == null ? "null" : t.name); }

        /// Adds an entry for a rect given relative to the current group; returns it.
        internal static GUIEntry Add(string kind, Rect r, string text)
        {
            Check();
            Rect g = Top;
            var e = new GUIEntry { kind = kind, rect = new Rect(g.x + r.x, g.y + r.y, r.width, r.height), text = text };
            drawing.Add(e);
            return e;
        }

        /// True (and the click used up) when the waiting click lies in the entry's rect and in
        /// the open group's clip.
        internal static bool TakeClick(GUIEntry e)
        {
            if (!clicked || !Inside(e.rect, clickX, clickY) || !Inside(Top, clickX, clickY))
                return false;
            clicked = false;
            return true;
        }

        internal static bool Inside(Rect r, float x, float y)
        {
            return x >= r.x && x < r.x + r.width && y >= r.y && y < r.y + r.height;
        }

        public static void Label(Rect position, string text) { Add("Label", position, Quote(text)); }
        public static void Label(Rect position, string text, GUIStyle style) { Add("Label", position, Quote(text)); }
        public static void Box(Rect position, string text) { Add("Box", position, Quote(text)); }
        public static void DrawTexture(Rect position, Texture image) { Add("DrawTexture", position, Tex(image)); }

        public static bool Button(Rect position, string text) { return TakeClick(Add("Button", position, Quote(text))); }
        public static bool Button(Rect position, string text, GUIStyle style) { return TakeClick(Add("Button", position, Quote(text))); }
        public static bool Button(Rect position, Texture image) { return TakeClick(Add("Button", position, Tex(image))); }

        /// Draws a line; a click inside the rect sets the value at the click's x.
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            var e = Add("Slider", position, "");
            if (TakeClick(e) && e.rect.width > 0)
            {
                float t = (clickX - e.rect.x) / e.rect.width;
                value = leftValue + (rightValue - leftValue) * t;
            }
            float lo = Math.Min(leftValue, rightValue), hi = Math.Max(leftValue, rightValue);
            value = Math.Max(lo, Math.Min(hi, value));
            e.text = value.ToString("0.##", CultureInfo.InvariantCulture) + " ["
                + leftValue.ToString(CultureInfo.InvariantCulture) + ".."
                + rightValue.ToString(CultureInfo.InvariantCulture) + "]";
            return value;
        }

        public static void BeginGroup(Rect position)
        {
            Check();
            Rect g = Top;
            groups.Add(new Rect(g.x + position.x, g.y + position.y, position.width, position.height));
        }

        public static void EndGroup()
        {
            Check();
            if (groups.Count > 1) groups.RemoveAt(groups.Count - 1);
        }
    }

    /// Automatic layout: items stack top to bottom from the top-left of the screen (or of the
    /// open group), one 22 px line each, 200 px wide.
    public static class GUILayout
    {
        const float LineHeight = 22, Width = 200;

        static GUIEntry Next(string kind, string text)
        {
            var e = GUI.Add(kind, new Rect(0, GUI.layoutY, Width, LineHeight), text);
            GUI.layoutY += LineHeight;
            return e;
        }

        public static void Label(string text) { Next("Label", "\"" + text + "\""); }
        public static bool Button(string text) { return GUI.TakeClick(Next("Button", "\"" + text + "\"")); }
    }

    public static partial class Engine
    {
        /// The last complete frame's draw list: the screen. (Not named Screen: inside Engine that
        /// would hide UnityEngine.Screen.)
        public static List<GUIEntry> DrawList { get; private set; } = new List<GUIEntry>();

        /// A click at a screen point (y from the top); it applies in the next OnGUI pass.
        static bool pendingClick;
        static float pendingX, pendingY;

        public static void ClickAt(float x, float y)
        {
            pendingClick = true;
            pendingX = x;
            pendingY = y;
        }

        /// Clicks the centre of the first button in the last frame whose text equals text.
        public static bool Click(string text)
        {
            foreach (var e in DrawList)
            {
                if (e.kind == "Button" && e.text == "\"" + text + "\"")
                {
                    ClickAt(e.rect.x + e.rect.width / 2, e.rect.y + e.rect.height / 2);
                    return true;
                }
            }
            return false;
        }

        static partial void BeginGUI()
        {
            GUI.BeginPass();
            GUI.clicked = pendingClick;
            GUI.clickX = pendingX;
            GUI.clickY = pendingY;
            pendingClick = false;
            GUITexture.DrawAll();
        }

        static partial void EndGUI()
        {
            GUI.inPass = false;
            GUI.clicked = false;
            DrawList = GUI.drawing;
        }

        internal static void ResetGUI()
        {
            GUI.ResetState();
            DrawList = new List<GUIEntry>();
            pendingClick = false;
        }
    }
}
