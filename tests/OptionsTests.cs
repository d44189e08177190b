/*
 * Tests the options menu through key presses. OpenOptions presses through the title into options,
 * where VIDEO is selected. Each test then changes settings and checks GameState, the Screen,
 * PlayerPrefs and the texts on screen, then backs out to the options entry it opened.
 */
using UnityEngine;
using Xunit;

public class OptionsTests
{
    static void OpenOptions()
    {
        Play.Start();
        Play.Run("wait 1", "press Return", "wait 2", "press Return", "wait 2",
            "press DownArrow", "press DownArrow", "press DownArrow", "press DownArrow", "press Return");
        Assert.True(Play.OnScreen("> VIDEO"));
    }

    [Fact]
    public void VideoTogglesFullscreenAndAnUnkeptResolutionRevertsAfterItsCountdown()
    {
        OpenOptions();
        // The first Return opens VIDEO and the second toggles fullscreen, which is saved as the
        // string "True".
        Play.Run("press Return", "press Return");
        Assert.True(Screen.fullScreen);
        Assert.Equal("True", PlayerPrefs.GetString("Fullscreen"));
        Play.Run("press Return");
        // Cleared directly, because GameState is static and fullscreen would otherwise carry into
        // later tests.
        GameState.Fullscreen = false;

        // Choosing the resolution entry switches to 1024 wide and starts a 10-second countdown.
        Play.Run("press DownArrow", "press DownArrow", "press Return", "wait 0.1");
        Assert.Equal(1024, Screen.width);
        Assert.True(Play.OnScreen("WILL REVERT IN 10 SECONDS"));
        // Without a confirming press, the width goes back to 640 after the countdown. That width
        // is saved, and the pointer rests on TBACK.
        Play.Run("wait 10.5");
        Assert.Equal(640, Screen.width);
        Assert.Equal(640, PlayerPrefs.GetInt("X"));
        Assert.True(Play.OnScreen("> TBACK"));

        // The second Return confirms the change, so 1024 stays and is saved. The test then sets
        // 640 by 480 again for later tests.
        Play.Run("press UpArrow", "press UpArrow", "press Return", "press Return");
        Assert.Equal(1024, Screen.width);
        Assert.Equal(1024, PlayerPrefs.GetInt("X"));
        GameState.SetResolution(640, 480);
        Play.Run("press Escape");
        Assert.True(Play.OnScreen("> VIDEO"));
    }

    [Fact]
    public void VolumeStepsAreSavedLabelledAndKeptInRange()
    {
        OpenOptions();
        // One press left lowers SFX from 10 to 9, saved as 0.9: each step is 0.1.
        Play.Run("press DownArrow", "press Return", "press LeftArrow");
        Assert.True(Play.OnScreen("SFX: 9"));
        Assert.Equal(0.9f, PlayerPrefs.GetFloat("SFX"), 3);
        // Two presses right stop at 1, not 1.1, and the label reads 10.
        Play.Run("press RightArrow", "press RightArrow");
        Assert.Equal(1f, GameState.SFXVolume, 3);
        Assert.True(Play.OnScreen("SFX: 10"));

        Play.Run("press UpArrow", "press UpArrow", "press RightArrow");
        // The latency label shows GameState.Latency to two decimals, and the same value is saved
        // to prefs. The press left that follows moves it back.
        Assert.True(Play.OnScreen("LATENCY: " + (GameState.Latency).ToString("0.00")));
        Assert.Equal(GameState.Latency, PlayerPrefs.GetFloat("Latency"));
        Play.Run("press LeftArrow", "press Escape");
        Assert.True(Play.OnScreen("> VOLUME"));
    }

    [Fact]
    public void AccessibilityTogglesBackgroundAnimationAndOpenDyslexic()
    {
        OpenOptions();
        bool shaders = GameState.AnimateShaders;
        // Return opens ACCESSIBILITY and the next Return flips background animation. The label
        // shows the new state, and the pref is saved as the bool's string.
        Play.Run("press DownArrow", "press DownArrow", "press Return", "press Return");
        Assert.Equal(!shaders, GameState.AnimateShaders);
        Assert.True(Play.OnScreen(shaders ? "BACKGROUND ANIMATION:OFF" : "BACKGROUND ANIMATION:ON"));
        Assert.Equal((!shaders).ToString(), PlayerPrefs.GetString("AnimateShaders"));
        Play.Run("press Return", "press DownArrow", "press Return");
        Assert.True(GameState.OpenDyslexic);
        Assert.True(Play.OnScreen("OPEN DYSLEXIC:ON"));
        Play.Run("press Return", "press Escape");
        Assert.True(Play.OnScreen("> ACCESSIBILITY"));
    }

    [Fact]
    public void ClearDataYesClearsUnlocksAndScoresAndNoKeepsThem()
    {
        OpenOptions();
        GameState.bBunny = true;
        Play.Run("press UpArrow", "press UpArrow", "press Return");
        // NO is selected first, so the Return that follows keeps bBunny.
        Assert.True(Play.OnScreen("> CLEARNO"));
        Play.Run("press Return");
        Assert.True(GameState.bBunny);

        // Moving down to YES clears the win flags, saving WinBunny as "False", and resets the
        // table, whose top score 1583 is the first entry of the default table.
        Play.Run("press UpArrow", "press UpArrow", "press Return", "press DownArrow", "press Return");
        Assert.False(GameState.bBunny);
        Assert.Equal("False", PlayerPrefs.GetString("WinBunny"));
        Assert.Equal(1583, PlayerPrefs.GetInt("Score0"));
    }
}
