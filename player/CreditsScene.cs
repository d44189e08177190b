// The Credits scene: the epilogue text and end image, the two dialogue boxes, Serghei's shutter
// shades, the credits slides and the score table.
using TMPro;
using UnityEngine;
using static Player.Placeholders;

namespace Player
{
    public static class CreditsScene
    {
        public static void Build()
        {
            Credits c = Script<Credits>("Credits", null, ("creditsSlide", 6), ("dialogue", 2), ("dialogueGradient", 2), ("dialogueName", 2),
                ("dialogueText", 2), ("dialoguePortrait", 2), ("shutterSprite", 2), ("scoreText", GameState.HIGH_SCORES_TOTAL), ("scoreSprites", GameState.HIGH_SCORES_TOTAL));
            Set(c, ("shutterColor", new[] { Color.red, Color.yellow, new Color(0.2f, 0.8f, 0.2f), new Color(0.2f, 0.4f, 1f) }), ("shutterFlashSpeed", 0.1f));
            for (int i = 0; i < c.creditsSlide.Length; i++)
                Add<TextMeshProUGUI>(c.creditsSlide[i].transform, "slide").text = "CREDITS " + (i + 1);
            c.theEndText.text = "THE END";
            for (int i = 0; i < 2; i++) Under(c.dialogue[i], c.dialogueName[i], c.dialogueText[i], c.dialoguePortrait[i]);
            Under(c.highScoreCanvas, c.allScores);
            Under(c.allScores, c.scoreText);
        }
    }
}
