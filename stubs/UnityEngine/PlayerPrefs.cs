// Part of a plain stand-in for the Unity engine, not Unity's code: saved settings, kept in a text file so
// they outlast the program. The file is $UNITY_PLAYERPREFS when set, else
// <LocalApplicationData>/UnityStandIn/playerprefs.txt; one "key=value" line per entry.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string file;

        static string FilePath()
        {
            string path = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
            if (!string.IsNullOrEmpty(path)) return path;
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "UnityStandIn", "playerprefs.txt");
        }

        static Dictionary<string, int> Values()
        {
            if (values != null) return values;
            file = FilePath();
            values = new Dictionary<string, int>();
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file))
                {
                    int eq = line.LastIndexOf('=');
                    if (eq > 0 && int.TryParse(line.Substring(eq + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v))
                        values[Unescape(line.Substring(0, eq))] = v;
                }
            return values;
        }

        /// <summary>The saved value of the key, or defaultValue when there is none.</summary>
        public static int GetInt(string key, int defaultValue)
        {
            return Values().TryGetValue(key, out int v) ? v : defaultValue;
        }

        /// <summary>Sets the key's value and writes the file at once.</summary>
        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            var text = new StringBuilder();
            foreach (var pair in values)
                text.Append(Escape(pair.Key)).Append('=').Append(pair.Value.ToString(CultureInfo.InvariantCulture)).Append('\n');
            string dir = Path.GetDirectoryName(Path.GetFullPath(file));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(file, text.ToString());
        }

        /// <summary>Drops the values held in memory: the next read comes from the file (whose path is then
        /// looked up again).</summary>
        internal static void Unload()
        {
            values = null;
            file = null;
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
