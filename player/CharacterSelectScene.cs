// The CharacterSelect scene: the fighter grid for each player, portraits, the difficulty or beats
// row with its pointer, the Stag lock mark and the prologue box.
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Player.Placeholders;

namespace Player
{
    public static class CharacterSelectScene
    {
        public static void Build()
        {
            CharacterSelect c = Script<CharacterSelect>("CharacterSelect", null, ("pointerSprites", 4));
            Set(c, ("BACKGROUND_SCROLL_SPEED", 20f), ("pointerSpinSpeed", 0.1f));
            Grid(Child(c.transform, "p1Grid"), c.p1Toggles);
            Grid(c.p2ToggleObject, c.p2Toggles);
            for (int i = 0; i < c.smallAltPortraits.Length; i++)
                Add<TextMeshProUGUI>(c.smallAltPortraits[i].transform, "label").text = Fighter.FIGHTER_NAME_CAPS[i] + " ALT";
            Add<TextMeshProUGUI>(c.unlockMarkStag.transform, "lock").text = "LOCKED";
            c.altCostumeTip.text = "SPACE: ALT COSTUME";
            c.difficultyTextTitle.text = "DIFFICULTY";
            c.enterPrompt.text = "PRESS ENTER";
            c.prologueCanvas.alpha = 0;
            Under(c.prologueCanvas, c.prologueBox, c.prologueGradient, c.prologueText, c.enterPrompt);
        }

        /// <summary>A fighter grid: one toggle a fighter, named and labelled as the fighter.</summary>
        static void Grid(GameObject panel, Toggle[] toggles)
        {
            for (int i = 0; i < toggles.Length; i++) toggles[i].gameObject.name = Fighter.FIGHTER_NAME_CAPS[i];
            Menu(panel, toggles);
        }
    }
}
