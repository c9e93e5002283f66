// Stand-in for the PreviewLabs PlayerPrefs script: typed preferences kept in memory and written to a file on Flush.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace PreviewLabs
{
    /// <summary>
    /// Preferences by key, each a bool, float, int or string. They are read from "PlayerPrefs.txt" in
    /// Application.persistentDataPath on first use and written back there by Flush. The file has one line per key:
    /// the key, a tab, the type letter (b, f, i or s), a tab, the value; backslash, tab, carriage return and line feed
    /// in keys and strings are escaped as \\, \t, \r and \n.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        private static readonly object gate = new object();
        private static Dictionary<string, object> values;

        /// <summary>The preferences file: PlayerPrefs.txt in Application.persistentDataPath.</summary>
        internal static string FilePath
        {
            get
            {
                string folder = UnityEngine.Application.persistentDataPath;
                return string.IsNullOrEmpty(folder) ? FileName : Path.Combine(folder, FileName);
            }
        }

        /// <summary>Forgets the values in memory (unflushed changes too); the next use reads the file again.</summary>
        internal static void Reload()
        {
            lock (gate)
                values = null;
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            return Get(key, defaultValue);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Get(key, defaultValue);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static void SetBool(string key, bool value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? string.Empty);
        }

        /// <summary>Writes every value to the preferences file.</summary>
        public static void Flush()
        {
            lock (gate)
            {
                Dictionary<string, object> all = Loaded();
                var text = new StringBuilder();
                foreach (KeyValuePair<string, object> pair in all)
                {
                    string letter, value;
                    switch (pair.Value)
                    {
                        case bool b: letter = "b"; value = b ? "1" : "0"; break;
                        case float f: letter = "f"; value = f.ToString("R", CultureInfo.InvariantCulture); break;
                        case int i: letter = "i"; value = i.ToString(CultureInfo.InvariantCulture); break;
                        default: letter = "s"; value = Escape((string)pair.Value); break;
                    }
                    text.Append(Escape(pair.Key)).Append('\t').Append(letter).Append('\t').Append(value).Append('\n');
                }
                string path = FilePath;
                string folder = Path.GetDirectoryName(Path.GetFullPath(path));
                if (!string.IsNullOrEmpty(folder))
                    Directory.CreateDirectory(folder);
                string temporary = path + ".tmp";
                File.WriteAllText(temporary, text.ToString(), new UTF8Encoding(false));
                File.Move(temporary, path, true);
            }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            lock (gate)
            {
                if (key != null && Loaded().TryGetValue(key, out object value) && value is T typed)
                    return typed;
                return defaultValue;
            }
        }

        private static void Set(string key, object value)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            lock (gate)
                Loaded()[key] = value;
        }

        /// <summary>The values, read from the file the first time.</summary>
        private static Dictionary<string, object> Loaded()
        {
            if (values != null)
                return values;
            var read = new Dictionary<string, object>();
            string path = FilePath;
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3)
                        continue;
                    string key = Unescape(parts[0]);
                    string raw = parts[2];
                    switch (parts[1])
                    {
                        case "b":
                            read[key] = raw == "1";
                            break;
                        case "f":
                            if (float.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
                                read[key] = f;
                            break;
                        case "i":
                            if (int.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
                                read[key] = i;
                            break;
                        case "s":
                            read[key] = Unescape(raw);
                            break;
                    }
                }
            }
            values = read;
            return values;
        }

        private static string Escape(string s)
        {
            var sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        private static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    switch (n)
                    {
                        case 't': sb.Append('\t'); break;
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        default: sb.Append(n); break;
                    }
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
