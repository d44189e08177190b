// Stand-in for UnityEngine.Resources: prefabs from the builders the start program registers, sprite
// sheets as blank sprites (frame counts in Assets/sprites.txt), ScriptableObjects filled from JSON
// files in Assets/ by field name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static Dictionary<string, int> sheets;
        static readonly Dictionary<string, Sprite[]> loadedSheets = new Dictionary<string, Sprite[]>();

        /// <summary>The folder of placeholder data: GAME_ASSETS, or the nearest Assets/ above the working folder.</summary>
        public static string Folder
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("GAME_ASSETS");
                if (env != null) return env;
                for (string d = Directory.GetCurrentDirectory(); d != null; d = Path.GetDirectoryName(d))
                    if (Directory.Exists(Path.Combine(d, "Assets", "Banks"))) return Path.Combine(d, "Assets");
                for (string d = AppContext.BaseDirectory; d != null; d = Path.GetDirectoryName(d))
                    if (Directory.Exists(Path.Combine(d, "Assets", "Banks"))) return Path.Combine(d, "Assets");
                return "Assets";
            }
        }

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)))
                return (T)(object)LoadAsset(typeof(T), path);
            GameObject template = Host.Template(path);
            if (template == null) return null;
            if (typeof(T) == typeof(GameObject)) return template as T;
            return template.GetComponent(typeof(T)) as T;
        }

        public static T[] LoadAll<T>(string path) where T : Sprite, new()
        {
            if (sheets == null)
            {
                sheets = new Dictionary<string, int>();
                foreach (string line in File.ReadAllLines(Path.Combine(Folder, "sprites.txt")))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length == 2) sheets[parts[0]] = int.Parse(parts[1]);
                }
            }
            Sprite[] sheet;
            if (!loadedSheets.TryGetValue(path, out sheet))
            {
                int count;
                sheets.TryGetValue(path, out count);
                // Each frame is a blank sprite named after the sheet and its index, with none of
                // Unity's rect, texture or pivot data.
                sheet = Enumerable.Range(0, count).Select(i => new Sprite { name = Path.GetFileName(path) + "_" + i }).ToArray();
                loadedSheets[path] = sheet;
            }
            return sheet.Cast<T>().ToArray();
        }

        /// <summary>
        /// Unity's version returns an AsyncOperation and frees unreferenced assets, but this one
        /// returns nothing and frees nothing.
        /// </summary>
        public static void UnloadUnusedAssets() { }

        static object LoadAsset(Type type, string path)
        {
            string file = Path.Combine(Folder, path + ".json");
            if (!File.Exists(file)) return null;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                return Fill(type, doc.RootElement);
        }

        static object Fill(Type type, JsonElement e)
        {
            if (type == typeof(string)) return e.GetString();
            if (type.IsEnum) return Enum.Parse(type, e.GetString());
            if (type == typeof(int)) return e.GetInt32();
            if (type == typeof(float)) return e.GetSingle();
            if (type == typeof(bool)) return e.GetBoolean();
            if (type.IsArray)
            {
                Type item = type.GetElementType();
                JsonElement[] items = e.EnumerateArray().ToArray();
                Array a = Array.CreateInstance(item, items.Length);
                for (int i = 0; i < items.Length; i++) a.SetValue(Fill(item, items[i]), i);
                return a;
            }
            object o = Activator.CreateInstance(type);
            foreach (JsonProperty p in e.EnumerateObject())
            {
                FieldInfo f = null;
                for (Type t = type; t != null && f == null; t = t.BaseType)
                    f = t.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null) f.SetValue(o, Fill(f.FieldType, p.Value));
            }
            return o;
        }
    }
}
