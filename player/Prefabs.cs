// The prefabs that the scripts load from Resources, built as the editor held them.
using RavingBots.MultiInput;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Player.Placeholders;

namespace Player
{
    public static class Prefabs
    {
        static void Text(string path)
        {
            Host.RegisterPrefab(path, () =>
            {
                GameObject go = new GameObject(path.Substring(path.IndexOf('/') + 1));
                go.AddComponent<TextMeshProUGUI>();
                return go;
            });
        }

        /// <summary>Keyboard detection: the input device state and InputDetect (the Title scene holds one too).</summary>
        public static GameObject InputHelper()
        {
            GameObject go = new GameObject("InputHelper");
            go.AddComponent<InputState>();
            go.AddComponent<InputDetect>();
            return go;
        }

        public static void Register()
        {
            Host.RegisterPrefab("UI/Fade", () =>
            {
                Fade f = Script<Fade>("Fade");
                f.GetComponentInChildren<CanvasGroup>().gameObject.AddComponent<Image>().color = Color.black;
                return f.gameObject;
            });
            // The text pops and subtitles: a text each, which their scripts fill in.
            foreach (string folder in new[] { "UI", "OD" })
                foreach (string pop in new[] { "GoodPop", "GreatPop", "PerfectPop", "MissPop", "P1WinPop", "P2WinPop", "ReadyPop", "ComboPop", "BlockPop", "GreenPop", "RedPop" })
                    Text(folder + "/" + pop);
            Text("UI/TextPop");
            Text("Subtitles/Subtitle");
            Text("Subtitles/DyslexicSubtitle");
            Host.RegisterPrefab("InputHelper", InputHelper);
        }
    }
}
