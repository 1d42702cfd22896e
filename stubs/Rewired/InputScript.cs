// Stand-in input source for the Rewired plug-in (not part of Rewired's API): the start program and tests script the action values that Rewired.Player reads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Rewired
{
    /// <summary>
    /// Holds, per player id, the current value of each action by name. Set/Clear change values at
    /// once; a loaded script sets them per frame through ApplyFrame (call it before each frame).
    /// Script lines: "FROM-TO ACTION VALUE [player]" or "FRAME ACTION VALUE [player]", e.g.
    /// "10-70 MoveHorizontal 1": the value holds during those frames (inclusive) and an action
    /// named in the script reads 0 in frames no line covers (the last covering line wins).
    /// "FROM-TO controller Joystick [player]" makes that controller type the player's last active
    /// controller during those frames (Keyboard otherwise). '#' starts a comment; player defaults to 0.
    /// Keyboard and GUI lines (no player): "FROM-TO key KEYCODE" holds that UnityEngine.KeyCode during those frames
    /// (Input.GetKey/GetKeyDown/GetKeyUp and GUI key events); "FRAME type TEXT" types the rest of the line into the
    /// focused GUI text field, and "FRAME click LABEL" clicks the GUI button with that label (in each frame covered).
    /// "Previous" values are those the game saw at its last read in an earlier frame: the first
    /// read in a new Time.frameCount rolls them over.
    /// </summary>
    public static class InputScript
    {
        private struct Line
        {
            public int from;
            public int to;
            public int player;
            public string action;
            public float value;
            public ControllerType controller;
            public KeyCode key;
            public string text;
        }

        private static readonly Dictionary<int, Dictionary<string, float>> current = new Dictionary<int, Dictionary<string, float>>();
        private static readonly Dictionary<int, Dictionary<string, float>> seen = new Dictionary<int, Dictionary<string, float>>();
        private static readonly Dictionary<int, Dictionary<string, float>> previous = new Dictionary<int, Dictionary<string, float>>();
        private static readonly List<Line> lines = new List<Line>();
        private static bool dirty;
        private static int readFrame = -1;

        public static void Set(int playerId, string action, float value)
        {
            Values(current, playerId)[action] = value;
            dirty = true;
        }

        /// <summary>Current value as the game reads it (0 for an action never set).</summary>
        public static float Get(int playerId, string action)
        {
            return Read(current, playerId, action);
        }

        /// <summary>Sets every value to 0, forgets the loaded script and the values seen before (so nothing reads as just released), releases the keyboard and resets controllers to Keyboard.</summary>
        public static void Clear()
        {
            seen.Clear();
            previous.Clear();
            foreach (Dictionary<string, float> values in current.Values)
            {
                foreach (string action in new List<string>(values.Keys))
                {
                    values[action] = 0f;
                }
            }
            dirty = true;
            lines.Clear();
            Input.Reset();
            foreach (int id in ReInput.players.CreatedIds())
            {
                SetController(id, ControllerType.Keyboard);
            }
        }

        public static void Load(string path)
        {
            LoadText(File.ReadAllText(path));
        }

        public static void LoadText(string script)
        {
            lines.Clear();
            foreach (string raw in script.Split('\n'))
            {
                string text = raw;
                int comment = text.IndexOf('#');
                if (comment >= 0)
                {
                    text = text.Substring(0, comment);
                }
                string[] parts = text.Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                {
                    continue;
                }
                if (parts.Length < 3)
                {
                    throw new FormatException("InputScript: bad line '" + raw.Trim() + "'");
                }
                Line line = new Line();
                string[] range = parts[0].Split('-');
                line.from = int.Parse(range[0], CultureInfo.InvariantCulture);
                line.to = range.Length > 1 ? int.Parse(range[1], CultureInfo.InvariantCulture) : line.from;
                line.action = parts[1];
                if (Is(line, "type") || Is(line, "click"))
                {
                    string rest = text.Trim().Substring(parts[0].Length).TrimStart();
                    line.text = rest.Substring(parts[1].Length + 1);
                    lines.Add(line);
                    continue;
                }
                if (parts.Length > 4)
                {
                    throw new FormatException("InputScript: bad line '" + raw.Trim() + "'");
                }
                if (Is(line, "key"))
                {
                    line.key = (KeyCode)Enum.Parse(typeof(KeyCode), parts[2], true);
                }
                else if (IsControllerLine(line))
                {
                    line.controller = (ControllerType)Enum.Parse(typeof(ControllerType), parts[2], true);
                }
                else
                {
                    line.value = float.Parse(parts[2], CultureInfo.InvariantCulture);
                }
                line.player = parts.Length > 3 ? int.Parse(parts[3], CultureInfo.InvariantCulture) : 0;
                lines.Add(line);
            }
        }

        /// <summary>Sets the values and controllers the loaded script gives for this frame.</summary>
        public static void ApplyFrame(int frame)
        {
            Dictionary<(int, string), Line?> actions = new Dictionary<(int, string), Line?>();
            Dictionary<KeyCode, bool> keys = new Dictionary<KeyCode, bool>();
            foreach (Line line in lines)
            {
                bool covers = frame >= line.from && frame <= line.to;
                if (Is(line, "key"))
                {
                    keys[line.key] = covers || (keys.TryGetValue(line.key, out bool held) && held);
                    continue;
                }
                if (line.text != null)
                {
                    if (covers && Is(line, "type"))
                    {
                        Input.Type(line.text);
                    }
                    else if (covers)
                    {
                        Input.Click(line.text);
                    }
                    continue;
                }
                (int, string) key = (line.player, IsControllerLine(line) ? null : line.action);
                if (covers || !actions.ContainsKey(key))
                {
                    actions[key] = covers ? line : (Line?)null;
                }
            }
            foreach (KeyValuePair<(int, string), Line?> pair in actions)
            {
                if (pair.Key.Item2 == null)
                {
                    SetController(pair.Key.Item1, pair.Value.HasValue ? pair.Value.Value.controller : ControllerType.Keyboard);
                }
                else
                {
                    Set(pair.Key.Item1, pair.Key.Item2, pair.Value.HasValue ? pair.Value.Value.value : 0f);
                }
            }
            foreach (KeyValuePair<KeyCode, bool> key in keys)
            {
                Input.SetKey(key.Key, key.Value);
            }
        }

        /// <summary>Makes a controller of this type the player's last active one; the change delegates fire when it differs.</summary>
        public static void SetController(int playerId, ControllerType type)
        {
            ReInput.players.GetPlayer(playerId).controllers.SetLastActive(type);
        }

        internal static float Current(int playerId, string action)
        {
            Roll();
            return Read(current, playerId, action);
        }

        internal static float Previous(int playerId, string action)
        {
            Roll();
            return Read(previous, playerId, action);
        }

        internal static IEnumerable<string> Actions(int playerId)
        {
            Roll();
            List<string> names = new List<string>(Values(current, playerId).Keys);
            names.AddRange(Values(previous, playerId).Keys);
            return names;
        }

        private static bool IsControllerLine(Line line)
        {
            return Is(line, "controller");
        }

        private static bool Is(Line line, string kind)
        {
            return string.Equals(line.action, kind, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// On the first read of a new frame, the values seen at the last read become "previous";
        /// after a write, the next read records the values it sees.
        /// </summary>
        private static void Roll()
        {
            if (Time.frameCount != readFrame)
            {
                readFrame = Time.frameCount;
                Copy(seen, previous);
            }
            if (dirty)
            {
                dirty = false;
                Copy(current, seen);
            }
        }

        private static void Copy(Dictionary<int, Dictionary<string, float>> from, Dictionary<int, Dictionary<string, float>> to)
        {
            to.Clear();
            foreach (KeyValuePair<int, Dictionary<string, float>> pair in from)
            {
                to[pair.Key] = new Dictionary<string, float>(pair.Value);
            }
        }

        private static Dictionary<string, float> Values(Dictionary<int, Dictionary<string, float>> table, int playerId)
        {
            Dictionary<string, float> values;
            if (!table.TryGetValue(playerId, out values))
            {
                values = new Dictionary<string, float>();
                table[playerId] = values;
            }
            return values;
        }

        private static float Read(Dictionary<int, Dictionary<string, float>> table, int playerId, string action)
        {
            Dictionary<string, float> values;
            float value;
            if (table.TryGetValue(playerId, out values) && values.TryGetValue(action, out value))
            {
                return value;
            }
            return 0f;
        }
    }
}
