// The host's part: registers how each scene and prefab is built, loads the first scene, runs
// frames, presses the player's keys, and prints what the screen shows as it changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FMODUnity;
using RavingBots.MultiInput;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public class Game
    {
        /// <summary>
        /// Maps each scene name to its builder. The constructor registers every pair with Host, so
        /// Host.LoadScene can build a scene by name.
        /// </summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>
        {
            { "Title", TitleScene.Build },
            { "Calibration", CalibrationScene.Build },
            { "CharacterSelect", CharacterSelectScene.Build },
            { "BattleIntro", BattleIntroScene.Build },
            { "Battle", BattleScene.Build },
            { "Credits", CreditsScene.Build },
            { "Gallery", GalleryScene.Build },
        };

        readonly TextWriter output;
        /// <summary>
        /// Print locks on this, so lines written from event callbacks and from the command loop
        /// never interleave within one WriteLine.
        /// </summary>
        readonly object gate = new object();
        /// <summary>
        /// beat is set by the music's beat event and cleared by Beat. loaded is set by the
        /// scene-loaded event and cleared at the start of each Frame.
        /// </summary>
        bool beat, loaded;
        /// <summary>
        /// Holds the (component, text) pairs seen in the last diffed frame. A text prints again
        /// only when its content changes or a new component shows it.
        /// </summary>
        HashSet<(Component, string)> shown = new HashSet<(Component, string)>();

        public Game(TextWriter output)
        {
            this.output = output;
            foreach (var s in Scenes) Host.RegisterScene(s.Key, s.Value);
            Prefabs.Register();
            Host.onSceneLoaded += n => { loaded = true; Print("[scene] " + n); };
            RuntimeManager.onEventStarted += p => Print("[sound] " + p);
            RuntimeManager.onBeat += () => beat = true;
            PlayerPrefs.onSet += (k, v) => Print("[saved] " + k + " = " + v);
            UnityEngine.Screen.onChanged += () => Print("[screen] " + UnityEngine.Screen.width + "x" + UnityEngine.Screen.height + (UnityEngine.Screen.fullScreen ? " fullscreen" : " windowed"));
            SteamUserStats.onAchievementStored += a => Print("[achievement] " + a);
            SteamUserStats.onScoreUploaded += s => Print("[leaderboard] High Score " + s);
            // Of all log lines, only those starting "Assigning device" are echoed, tagged [input].
            Debug.onLog += l => { if (l.StartsWith("Assigning device")) Print("[input] " + l); };
        }

        public void Print(string line)
        {
            lock (gate) output.WriteLine(line);
        }

        public void Start(string scene = "Title")
        {
            Host.LoadScene(scene);
        }

        public void Frames(int n)
        {
            // Stops early once the game has asked to quit, so the remaining frames are not run.
            for (int i = 0; i < n && !Host.QuitRequested; i++) Frame();
        }

        /// <summary>One frame, then each text that has come on screen in it.</summary>
        void Frame()
        {
            loaded = false;
            Host.Frame();
            // Because loaded was cleared just before Host.Frame, only a load during this frame
            // skips the diff. shown keeps the previous scene's pairs, so the new scene's texts all
            // print on the next frame.
            if (loaded) return;    // drawn once its scripts have started, next frame
            List<(Component, string)> now = Texts();
            foreach (var t in now)
                if (!shown.Contains(t)) Print("[shows] " + t.Item2);
            // shown is replaced, not merged, so a text that leaves the screen and later returns is
            // printed again.
            shown = new HashSet<(Component, string)>(now);
        }

        /// <summary>
        /// Assumes 60 frames a second. For example, wait 0.25 runs 15 frames, and wait 0.01 rounds
        /// to 1 frame.
        /// </summary>
        public void Wait(float seconds) { Frames((int)Math.Round(seconds * 60)); }

        /// <summary>Runs frames until the music's next beat (at most ten seconds).</summary>
        public void Beat()
        {
            beat = false;
            // 600 frames at 60 a second is the ten-second cap. beat is cleared first, so a beat
            // flagged in an earlier frame cannot end the wait at once.
            for (int i = 0; i < 600 && !beat && !Host.QuitRequested; i++) Frame();
        }

        /// <summary>A key goes down on keyboard 1 or 2, and a frame runs.</summary>
        public void Press(string key, int keyboard = 1)
        {
            // The key name is parsed without regard to case, so "return" and "Return" both work. A
            // name that is not a KeyCode throws from Enum.Parse.
            InputState.Press(keyboard, (KeyCode)Enum.Parse(typeof(KeyCode), key, true));
            Frames(1);
        }

        /// <summary>Every text that is on screen now, a line each.</summary>
        public List<string> ScreenTexts()
        {
            return Texts().Select(t => t.Item2).ToList();
        }

        /// <summary>Every text on screen now, with the object that shows it.</summary>
        List<(Component, string)> Texts()
        {
            List<(Component, string)> lines = new List<(Component, string)>();
            foreach (Component c in Host.All<Component>().Where(Visible))
            {
                Toggle entry = c.transform.parent == null ? null : c.transform.parent.GetComponent<Toggle>();
                // A text outside any Toggle is prefixed with its object's name. A Toggle's label
                // gets "> " when the toggle is on and two spaces when it is off, so menu entries
                // line up.
                string name = entry == null ? c.gameObject.name + ": " : entry.isOn ? "> " : "  ";
                // Only these three text components carry text. Any other component yields null and
                // is skipped by the next line.
                string text = c is TextMeshProUGUI t ? t.text : c is Text u ? u.text : c is TopazText z ? z.textLine : null;
                if (string.IsNullOrEmpty(text)) continue;
                Pointer pointer = c.GetComponent<Pointer>();
                // The pointer's mark is applied before newlines are flattened to " / ", so it
                // lands on one original line.
                if (pointer != null) text = Pointer.Mark(text, pointer.at());
                lines.Add((c, name + text.Replace("\n", " / ")));
            }
            return lines;
        }

        static bool Visible(Component c)
        {
            // Hidden if the object is inactive or the Behaviour is disabled. Otherwise any
            // CanvasGroup on the object or a parent with alpha at or below zero also hides it.
            if (!c.gameObject.activeInHierarchy || (c is Behaviour b && !b.enabled)) return false;
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.alpha <= 0) return false;
            }
            return true;
        }

        /// <summary>Runs one command line; false at quit.</summary>
        public bool Command(string line)
        {
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped and keep the loop running.
            if (w.Length == 0 || w[0].StartsWith("#")) return true;
            switch (w[0])
            {
                case "press": Press(w[1]); break;
                // Here the key is the third word; the second word after p2 is not read.
                case "p2": Press(w[2], 2); break;
                // Parsed with the invariant culture, so "0.5" means the same in every locale.
                case "wait": Wait(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture)); break;
                case "beat": Beat(); break;
                case "screen":
                    Print("[screen of " + SceneManager.GetActiveScene().name + "]");
                    foreach (string s in ScreenTexts()) Print("  " + s);
                    break;
                case "quit": return false;
                default: Print("[?] " + line); break;
            }
            // Returns false after a command during which the game requested quit, which ends
            // Main's loop.
            return !Host.QuitRequested;
        }

        static void Main()
        {
            Game game = new Game(Console.Out);
            game.Start();
            string line;
            // Reads commands until input ends, a quit command arrives, or the game itself quits.
            while ((line = Console.ReadLine()) != null && game.Command(line)) { }
            // [quit] is printed only when the game requested quit, not after the quit command or
            // the end of input.
            if (Host.QuitRequested) game.Print("[quit]");
        }
    }
}
