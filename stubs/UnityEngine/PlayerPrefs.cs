// Stand-in for UnityEngine.PlayerPrefs: values kept in memory and written by Save to
// <Application.persistentDataPath>/playerprefs.txt, one "type<TAB>key<TAB>value" line each (escaped).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "playerprefs.txt";

        private static Dictionary<string, object> _values;
        private static string _loadedPath;

        // EngineHost.Reset drops the in-memory values; the file stays.
        static PlayerPrefs()
        {
            EngineHost.Resetting += () =>
            {
                _values = null;
                _loadedPath = null;
            };
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object value) && value is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out object value) && value is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object value) && value is string s ? s : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        /// <summary>
        /// Within this class, only Save writes the file. Unity also writes preferences to disk by
        /// itself when the application quits, without a Save call.
        /// </summary>
        public static void Save()
        {
            Dictionary<string, object> values = Values;
            if (string.IsNullOrEmpty(_loadedPath))
            {
                // With an empty persistentDataPath, nothing is written and the values stay in
                // memory only. Unity always has its own storage for preferences.
                return;
            }
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in values)
            {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string value = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                text.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            Directory.CreateDirectory(_loadedPath);
            File.WriteAllText(Path.Combine(_loadedPath, FileName), text.ToString());
        }

        // Loaded on first use and again whenever Application.persistentDataPath changes.
        private static Dictionary<string, object> Values
        {
            get
            {
                string path = Application.persistentDataPath;
                if (_values != null && path == _loadedPath)
                {
                    return _values;
                }
                _values = new Dictionary<string, object>();
                _loadedPath = path;
                string file = string.IsNullOrEmpty(path) ? null : Path.Combine(path, FileName);
                if (file == null || !File.Exists(file))
                {
                    return _values;
                }
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3)
                    {
                        continue;
                    }
                    string value = Unescape(parts[2]);
                    _values[Unescape(parts[1])] = parts[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture)
                        : parts[0] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
                }
                return _values;
            }
        }

        private static string Escape(string text)
        {
            return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string text)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    c = text[++i];
                    c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
                }
                result.Append(c);
            }
            return result.ToString();
        }
    }
}
