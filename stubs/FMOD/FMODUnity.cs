// Stand-in for FMOD's Unity integration (FMODUnity): RuntimeManager creates events from the banks in
// Assets/Banks/ and advances every playing event once a frame; StudioBankLoader loads its banks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    /// <summary>An event's placeholder timeline: length and loop start in ms, tempo, markers by time.</summary>
    public class Timeline
    {
        public string bank;
        public float length, loop = -1, tempo;
        public List<KeyValuePair<string, float>> markers = new List<KeyValuePair<string, float>>();
        public float BeatMs { get { return 60000f / tempo; } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : Attribute { }

    public class StudioBankLoader : MonoBehaviour
    {
        public List<string> Banks = new List<string>();
        public void Load() { foreach (string b in Banks) RuntimeManager.LoadBank(b); }
        public void Unload() { foreach (string b in Banks) RuntimeManager.UnloadBank(b); }
    }

    public static class RuntimeManager
    {
        static Dictionary<string, Timeline> events;
        static readonly HashSet<string> loaded = new HashSet<string> { "Master Bank" };
        static readonly List<EventInstance> playing = new List<EventInstance>();
        static bool isQuitting = false;
        /// <summary>Told each event that starts, for the start program's log.</summary>
        public static event Action<string> onEventStarted;

        /// <summary>Told each beat that a playing event's callback receives (the start program's "beat").</summary>
        public static event Action onBeat;

        static RuntimeManager() { Host.onFrame += Update; }

        internal static void Beat() { onBeat?.Invoke(); }

        /// <summary>
        /// Each file in Assets/Banks/ is a bank named as the file; a line is
        /// "path or path prefix | length ms | tempo | loop start ms or - | marker@ms marker@ms ...".
        /// </summary>
        static Dictionary<string, Timeline> Events
        {
            get
            {
                if (events != null) return events;
                events = new Dictionary<string, Timeline>();
                foreach (string file in Directory.GetFiles(Path.Combine(Resources.Folder, "Banks"), "*.txt"))
                    foreach (string line in File.ReadAllLines(file))
                    {
                        if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                        string[] f = line.Split('|').Select(s => s.Trim()).ToArray();
                        Timeline t = new Timeline
                        {
                            bank = Path.GetFileNameWithoutExtension(file),
                            length = float.Parse(f[1], CultureInfo.InvariantCulture),
                            tempo = float.Parse(f[2], CultureInfo.InvariantCulture),
                            loop = f[3] == "-" ? -1 : float.Parse(f[3], CultureInfo.InvariantCulture)
                        };
                        if (f.Length > 4)
                            foreach (string m in f[4].Split(' ', StringSplitOptions.RemoveEmptyEntries))
                            {
                                int at = m.LastIndexOf('@');
                                t.markers.Add(new KeyValuePair<string, float>(m.Substring(0, at), float.Parse(m.Substring(at + 1), CultureInfo.InvariantCulture)));
                            }
                        events[f[0]] = t;
                    }
                return events;
            }
        }

        /// <summary>The timeline of the longest path or prefix that the event's path starts with.</summary>
        static Timeline Find(string path)
        {
            string key = Events.Keys.Where(k => path.StartsWith(k, StringComparison.Ordinal)).OrderByDescending(k => k.Length).FirstOrDefault();
            return key == null ? null : Events[key];
        }

        public static EventInstance CreateInstance(string path) { return new EventInstance(path, Find(path)); }

        public static void LoadBank(string bank, bool loadSamples = false) { loaded.Add(bank); }

        public static void UnloadBank(string bank) { loaded.Remove(bank); }

        internal static bool IsLoaded(string bank) { return loaded.Contains(bank); }

        internal static void Started(EventInstance e)
        {
            if (!playing.Contains(e)) playing.Add(e);
            onEventStarted?.Invoke(e.path);
        }

        internal static void Reset()
        {
            playing.Clear();
            loaded.Clear();
            loaded.Add("Master Bank");
        }

        static void Update()
        {
            foreach (EventInstance e in playing.ToList()) e.Advance(Time.unscaledDeltaTime);
            playing.RemoveAll(e => !e.playing);
        }
    }
}
