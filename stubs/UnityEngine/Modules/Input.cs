// Stand-in for UnityEngine.Input and KeyCode (Unity engine): no device is read; nothing is pressed unless a test or script calls Input.SetKey.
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
            if (pressed && held.Add(key))
                nextDown.Add(key);
            else if (!pressed && held.Remove(key))
                nextUp.Add(key);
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
