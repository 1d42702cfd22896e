// Stand-in for UnityEngine.Input and KeyCode (Unity engine): no device is read; nothing is pressed unless a test or the input
// script (Rewired.InputScript: key, type and click lines) calls Input.SetKey, Input.Type or Input.Click, which also give
// the GUI its key, character and click events in the next frame (see IMGUI.cs).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        BackQuote = 96,
        F = 102,
        R = 114,
        T = 116,
        KeypadMinus = 269,
        KeypadPlus = 270,
        UpArrow = 273,
        DownArrow = 274,
        F11 = 292,
        F12 = 293,
        Mouse0 = 323
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static HashSet<KeyCode> up = new HashSet<KeyCode>();
        static HashSet<KeyCode> nextDown = new HashSet<KeyCode>();
        static HashSet<KeyCode> nextUp = new HashSet<KeyCode>();
        static int frame = -1;

        public static Vector3 mousePosition { get; set; }

        public static bool anyKey
        {
            get { return held.Count > 0; }
        }

        // Presses or releases a key (mouse button n is KeyCode.Mouse0 + n). GetKeyDown/GetKeyUp
        // report it during the next frame, as if the device had been read at that frame's start.
        public static void SetKey(KeyCode key, bool pressed)
        {
            Sync();
            bool changed = pressed ? held.Add(key) : held.Remove(key);
            if (!changed)
                return;
            (pressed ? nextDown : nextUp).Add(key);
            if (key < KeyCode.Mouse0)
                Event.Queue(new Event { type = pressed ? EventType.KeyDown : EventType.KeyUp, keyCode = key });
        }

        /// <summary>Stand-in API: types text; each character reaches the focused GUI text field in the next frame.</summary>
        public static void Type(string text)
        {
            foreach (char c in text)
                Event.Queue(new Event { type = EventType.KeyDown, character = c });
        }

        /// <summary>Stand-in API: clicks the GUI button (or toggle) with this label in the next frame.</summary>
        public static void Click(string label)
        {
            Event.Queue(new Event { type = EventType.MouseUp, clicked = label });
        }

        // Releases every key and forgets the GUI events not yet handled (InputScript.Clear).
        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            nextDown.Clear();
            nextUp.Clear();
            Event.Reset();
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            Sync();
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            Sync();
            return up.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        // Moves the changes made in the previous frame into the down/up sets of this frame.
        static void Sync()
        {
            if (frame == Time.frameCount)
                return;
            bool next = Time.frameCount == frame + 1;
            frame = Time.frameCount;
            down = next ? nextDown : new HashSet<KeyCode>();
            up = next ? nextUp : new HashSet<KeyCode>();
            nextDown = new HashSet<KeyCode>();
            nextUp = new HashSet<KeyCode>();
        }
    }
}
