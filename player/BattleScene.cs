// The Battle scene: Battle with its life bars, portraits, diss prompt, beat window, game over menu,
// tutorial window, avatars, canvases and pause menu, and the Arena.
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Player.Placeholders;

namespace Player
{
    public static class BattleScene
    {
        public static void Build()
        {
            // Script makes the object and fills every reference field of the script. Array fields
            // not named in the call get six entries each.
            Arena arena = Script<Arena>("Arena");

            // pausePointers gets two entries to match the two pause entries built below, and
            // pointerSprite gets four.
            Battle b = Script<Battle>("Battle", null, ("pausePointers", 2), ("pointerSprite", 4));
            Set(b, ("Teal", new Color(0.1f, 0.6f, 0.6f)), ("Purple", new Color(0.5f, 0.2f, 0.6f)), ("Orange", new Color(1f, 0.5f, 0f)),
                ("Gold", new Color(1f, 0.8f, 0.2f)), ("Green", new Color(0.2f, 0.8f, 0.2f)),
                ("p1VictoryColor", GameState.P1_LIGHT_COLOR), ("p2VictoryColor", GameState.P2_LIGHT_COLOR), ("letterBlinkSpeed", 0.5f));
            b.pauseText.text = "PAUSED";
            string[] pause = { "RESUME", "QUIT" };
            for (int i = 0; i < pause.Length; i++)
            {
                Image pointer = b.pausePointers[i];
                TextMeshProUGUI entry = Add<TextMeshProUGUI>(pointer.transform, pause[i].ToLowerInvariant());
                entry.text = pause[i];
                entry.gameObject.AddComponent<Pointer>().at = () => pointer.enabled ? 0 : -1;
            }
            Under(b.pauseText, b.pausePointers);
            b.p1SmallPortrait.gameObject.AddComponent<Image>();
            b.p2SmallPortrait.gameObject.AddComponent<Image>();
            b.p1SmallPortrait.isPlayerOne = true;
            b.newHighScore.text = "NEW HIGH SCORE!";

            BeatWindow w = b.beatWindow;
            // Fill rebuilds an array whose length differs from the size named here. If the earlier
            // fill made leadKeys and beats with six entries, they are remade here with four and
            // sixteen.
            Fill(w, ("leadKeys", 4), ("beats", 16));
            Set(w, ("width", 500f), ("height", 100f));
            // Each beat gets its own Text child, named beat0 through beat15.
            for (int i = 0; i < w.beats.Length; i++) Add<Text>(w.beats[i].transform, "beat" + i);

            Fill(b.gameOver, ("pointerSprite", 4));
            Set(b.gameOver, ("width", 240f), ("height", 100f), ("letterBlinkSpeed", 0.5f));
            Under(b.gameOver.menu, b.gameOver.message);
            b.gameOver.message.text = "GAME OVER\nRETRY\nQUIT";
            // The pointer starts at the retry entry (GameOver's retryPosition) and moves to quit's.
            Vector3 retry = new Vector2(-47f, 39f);
            b.gameOver.pointer.rectTransform.localPosition = retry;
            b.gameOver.message.gameObject.AddComponent<Pointer>().at = () => b.gameOver.pointer.rectTransform.localPosition.y == retry.y ? 1 : 2;
            b.gameOver.newHighScore.text = "NEW HIGH SCORE!";
            b.gameOver.newHighScore.enabled = false;

            Fill(b.tutorialWindow, ("tutorialStrings", 8));
            // Eight pages, matching the size given to tutorialStrings just above.
            for (int i = 0; i < 8; i++) b.tutorialWindow.tutorialStrings[i] = "TUTORIAL PAGE " + (i + 1);
            b.tutorialWindow.dietrichName.text = "DIETRICH";
            Under(b.tutorialWindow.frame, b.tutorialWindow.tutorialText, b.tutorialWindow.dietrichName);

            Fill(b.playerOneAvatar, ("stagVictorySprite", 2), ("altStagVictorySprite", 2));
            Fill(b.playerTwoAvatar, ("stagVictorySprite", 2), ("altStagVictorySprite", 2));
            Set(b.dissPrompt, ("speedlineMoveSpeed", 400f), ("p1Color", GameState.P1_LIGHT_COLOR), ("p2Color", GameState.P2_LIGHT_COLOR));
        }
    }
}
