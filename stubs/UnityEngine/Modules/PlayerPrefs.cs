// Stand-in for UnityEngine.PlayerPrefs (Unity engine): keys kept in playerprefs.txt under Application.persistentDataPath, one "key<TAB>type<TAB>value" line each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                    values = Load();
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object value;
            return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            // Unity keeps changes in memory until they are saved. This stub rewrites the whole
            // file on every set call.
            Write();
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
            Write();
        }

        static Dictionary<string, object> Load()
        {
            var result = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
                return result;
            foreach (var line in File.ReadAllLines(FilePath, Encoding.UTF8))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3)
                    continue;
                var key = Unescape(parts[0]);
                var text = Unescape(parts[2]);
                int number;
                if (parts[1] == "int" && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                    result[key] = number;
                else if (parts[1] == "string")
                    result[key] = text;
            }
            return result;
        }

        static void Write()
        {
            var sb = new StringBuilder();
            foreach (var pair in values)
            {
                sb.Append(Escape(pair.Key)).Append('\t');
                sb.Append(pair.Value is int ? "int" : "string").Append('\t');
                sb.Append(Escape(Convert.ToString(pair.Value, CultureInfo.InvariantCulture))).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
        }

        // Backslash, tab and line breaks are written as \\, \t, \n and \r.
        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
