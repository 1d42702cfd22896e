// Stand-in for UnityEngine immediate-mode GUI (GUI, GUILayout, Event), Gizmos and Font (Unity engine): nothing is drawn.
// The frame loop calls OnGUI once per event, each after a layout pass: the keys pressed or released and the characters
// typed (Input.SetKey / Input.Type, or the input script's key and type lines), the buttons clicked (Input.Click, the
// script's click lines), then a repaint. A typed character goes to the focused text field: the one that took it last
// and is still drawn, else the first text field drawn. A clicked Button (or Toggle) is the one whose label is clicked.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Font : Object
    {
        public static Font CreateDynamicFontFromOSFont(string fontname, int size)
        {
            return new Font { name = fontname };
        }
    }

    public class GUISkin : Object
    {
        public Font font { get; set; }
    }

    public class GUIContent
    {
        public string text { get; set; }
        public string tooltip { get; set; }

        public GUIContent(string text, string tooltip)
        {
            this.text = text;
            this.tooltip = tooltip;
        }
    }

    public enum EventType
    {
        MouseUp = 1,
        KeyDown = 4,
        KeyUp = 5,
        Repaint = 7,
        Layout = 8,
        Used = 12
    }

    // The GUI event being handled; outside OnGUI a layout event.
    public class Event
    {
        static readonly List<Event> queued = new List<Event>();

        public static Event current { get; set; } = new Event { type = EventType.Layout };

        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }

        // Stand-in: the label of the button a click event is for.
        internal string clicked;

        public void Use()
        {
            type = EventType.Used;
        }

        internal static void Queue(Event e)
        {
            queued.Add(e);
        }

        // The events given since the last frame, then a repaint.
        internal static List<Event> TakeFrameEvents()
        {
            var events = new List<Event>(queued);
            queued.Clear();
            events.Add(new Event { type = EventType.Repaint });
            return events;
        }

        internal static void Reset()
        {
            queued.Clear();
            current = new Event { type = EventType.Layout };
            GUI.focusOwner = null;
        }
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static Color color { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static GUISkin skin { get; set; } = new GUISkin();

        // Text fields are told apart by the behaviour drawing them and their order in its OnGUI.
        static object owner;
        static int controls;
        internal static object focusOwner;
        static int focusIndex;
        static bool focusDrawn;

        internal static void BeginPass()
        {
            focusDrawn = false;
        }

        internal static void EndPass()
        {
            if (!focusDrawn)
                focusOwner = null;
        }

        internal static void BeginControls(object behaviour)
        {
            owner = behaviour;
            controls = 0;
        }

        internal static string Edit(string text)
        {
            int index = controls++;
            var e = Event.current;
            bool typed = e.type == EventType.KeyDown && e.character != '\0';
            if (focusOwner == null && typed)
            {
                focusOwner = owner;
                focusIndex = index;
            }
            if (focusOwner != owner || focusIndex != index)
                return text;
            focusDrawn = true;
            if (!typed)
                return text;
            e.Use();
            return text + e.character;
        }

        internal static bool Clicked(string label)
        {
            var e = Event.current;
            if (e.type != EventType.MouseUp || e.clicked != label)
                return false;
            e.Use();
            return true;
        }

        public static void Label(Rect position, string text)
        {
        }

        public static void Box(Rect position, string text)
        {
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static string TextField(Rect position, string text)
        {
            return Edit(text);
        }

        public static void DragWindow(Rect position)
        {
        }
    }

    public static class GUILayout
    {
        // Like Unity, runs the window's contents; the window stays where it is.
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
        {
            func(id);
            return screenRect;
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }

        public static void BeginVertical(params GUILayoutOption[] options)
        {
        }

        public static void EndVertical()
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return GUI.Clicked(text);
        }

        public static bool Button(GUIContent content, params GUILayoutOption[] options)
        {
            return GUI.Clicked(content.text);
        }

        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options)
        {
            return GUI.Clicked(content.text) ? !value : value;
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            return GUI.Edit(text);
        }

        public static GUILayoutOption ExpandWidth(bool expand)
        {
            return new GUILayoutOption();
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawIcon(Vector3 center, string name, bool allowScaling = true)
        {
        }
    }
}
