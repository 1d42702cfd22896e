// Stand-in for UnityEngine immediate-mode GUI (GUI, GUILayout, Event), Gizmos and Font (Unity engine): nothing is drawn; controls report no user action and keep their values.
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
        KeyUp = 5,
        Layout = 8
    }

    // The GUI event being handled. No device sends events, so it stays a layout pass unless set.
    public class Event
    {
        public static Event current { get; set; } = new Event { type = EventType.Layout };

        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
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

        public static void Label(Rect position, string text)
        {
        }

        public static void Box(Rect position, string text)
        {
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        // Nobody types, so the text comes back unchanged.
        public static string TextField(Rect position, string text)
        {
            return text;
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
            return false;
        }

        public static bool Button(GUIContent content, params GUILayoutOption[] options)
        {
            return false;
        }

        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options)
        {
            return value;
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            return text;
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
