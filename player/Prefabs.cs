// The prefabs that the scripts load from Resources, built as the editor held them.
using RavingBots.MultiInput;
using UnityEngine;
using UnityEngine.UI;
using static Player.Placeholders;

namespace Player
{
    public static class Prefabs
    {
        public static void Register()
        {
            Host.RegisterPrefab("UI/Fade", () =>
            {
                Fade f = Script<Fade>("Fade");
                f.GetComponentInChildren<CanvasGroup>().gameObject.AddComponent<Image>().color = Color.black;
                return f.gameObject;
            });
            Host.RegisterPrefab("InputHelper", () =>
            {
                GameObject go = new GameObject("InputHelper");
                go.AddComponent<InputState>();
                go.AddComponent<InputDetect>();
                return go;
            });
        }
    }
}
