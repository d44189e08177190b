// Stand-in for UnityEngine.PlayerPrefs: kept in a plain text file, one "key<TAB>type<TAB>value"
// a line, at the path in GAME_PREFS (default playerprefs.txt in the working folder).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's HasKey, DeleteKey and DeleteAll are not in this stub.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> values;
        /// <summary>Told each key that is set, with its value, for the start program's log.</summary>
        public static event Action<string, string> onSet;

        static string Path { get { return Environment.GetEnvironmentVariable("GAME_PREFS") ?? "playerprefs.txt"; } }

        static Dictionary<string, string[]> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string[]>();
                    if (File.Exists(Path))
                        foreach (string line in File.ReadAllLines(Path))
                        {
                            // A value holding a tab or a line break does not read back as it was
                            // set, unlike Unity's store.
                            string[] parts = line.Split('\t');
                            if (parts.Length == 3) values[parts[0]] = new[] { parts[1], parts[2] };
                        }
                }
                return values;
            }
        }

        /// <summary>Reads the file again at the next access (a new run, or a test).</summary>
        public static void Reload() { values = null; }

        static void Set(string key, string type, string value)
        {
            string[] old;
            bool same = Values.TryGetValue(key, out old) && old[1] == value;
            Values[key] = new[] { type, value };
            if (!same) onSet?.Invoke(key, value);
        }

        static string Get(string key, string type)
        {
            string[] v;
            return Values.TryGetValue(key, out v) && v[0] == type ? v[1] : null;
        }

        public static void SetString(string key, string value) { Set(key, "s", value); }
        public static void SetInt(string key, int value) { Set(key, "i", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "f", value.ToString("R", CultureInfo.InvariantCulture)); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, "s") ?? defaultValue; }
        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, "i");
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string v = Get(key, "f");
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }

        public static void Save()
        {
            File.WriteAllLines(Path, Values.OrderBy(kv => kv.Key, StringComparer.Ordinal).Select(kv => kv.Key + "\t" + kv.Value[0] + "\t" + kv.Value[1]));
        }
    }
}
