// The Title scene as the editor held it: TitleManager with its canvases, menus and labels, the
// InputHelper (keyboard detection) and the Steam objects.
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Player.Placeholders;

namespace Player
{
    public static class TitleScene
    {
        public static void Build()
        {
            // SteamManager starts the Steam API in its Awake, only if it is not already
            // initialized.
            GameObject steam = new GameObject("SteamManager");
            steam.AddComponent<SteamManager>();
            steam.AddComponent<SteamStatsAndAchievements>();

            // The returned object is not used here. The InputHelper stays in the scene as a root
            // object built the same way as the InputHelper prefab.
            Prefabs.InputHelper();

            // The score arrays are sized to the high-score table, and pointerSprites gets four
            // entries.
            TitleManager t = Script<TitleManager>("TitleManager", null,
                ("scoreText", GameState.HIGH_SCORES_TOTAL), ("scoreSprites", GameState.HIGH_SCORES_TOTAL), ("pointerSprites", 4));
            Set(t, ("teamFadeInDuration", 1f), ("teamDuration", 3f), ("teamFadeOutDuration", 1f),
                ("storyFadeInDuration", 1f), ("storyDuration", 5f), ("storyFadeOutDuration", 1f),
                ("startColor", Color.white), ("scoreCountdown", 10f), ("pointerSpinSpeed", 0.1f));
            // The TEAM text sits on teamCanvas itself, whereas the STORY text is a child of
            // storyCanvas.
            t.teamCanvas.gameObject.AddComponent<TextMeshProUGUI>().text = "TEAM";
            Add<TextMeshProUGUI>(t.storyCanvas.transform, "story").text = "STORY";
            Under(t.titleCanvas, t.pressStart, t.llc, t.version, t.titleLogo);
            t.pressStart.text = "PRESS START";
            t.llc.text = "LLC";
            t.version.text = "VERSION";
            t.highScoreCanvas.gameObject.AddComponent<Canvas>();
            Under(t.highScoreCanvas, t.allScores);
            Under(t.allScores, t.scoreText);
            Under(t.allScores, t.scoreSprites);

            // Each Menu call turns the listed toggles into labelled entries of one group under the
            // panel, for example ARCADE, VERSUS and EXIT.
            Menu(t.titleMenuOptions, t.arcade, t.versus, t.tutorial, t.gallery, t.options, t.exit);
            Menu(t.optionsMenuOptions, t.video, t.volume, t.accessibility, t.credits, t.clearData, t.optionsBack);
            Menu(t.volumeMenuOptions, t.volSFX, t.volVoice, t.volMusic, t.volLatency, t.volBack);
            // These labels have no Toggle parent, so the screen dump prints them with their object
            // name in front.
            Under(t.volumeMenuOptions.transform, t.volSFXLabel, t.volVoiceLabel, t.volMusicLabel, t.calAudioLabel);
            Menu(t.videoOptions, t.tFullscreen, t.t640, t.t1024, t.t1280, t.tBack);
            Menu(t.clearConfirm, t.clearYes, t.clearNo);
            Menu(t.resolutionConfirm, t.keepCurrent, t.revertRes);
            Under(t.resolutionConfirm.transform, t.revertMsg);
            // The menu has no subtitles entry: its toggle and label stay hidden.
            Menu(t.accessibilityOptions, t.aAnimation, t.aOpenDyslexic, t.aBack);
            Under(t.accessibilityOptions.transform, t.animationLabel, t.dyslexicLabel);
            t.aSubtitles.gameObject.SetActive(false);
            t.subtitleLabel.gameObject.SetActive(false);
            // The whole accessibility panel starts inactive, so none of its entries show until a
            // script activates it.
            t.accessibilityOptions.SetActive(false);
        }
    }
}
