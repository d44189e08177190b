/*
 * Checks the tutorial through scripted input: from the third title menu entry it must pit
 * TATSUFUMI against DTRICK, return to the title and save its done flag; a second test replays it
 * after a versus match against Tatsufumi.
 */
using UnityEngine;
using Xunit;

public class TutorialTests
{
    [Fact]
    public void TheTutorialRunsThroughItsPagesBackToTheTitleAndIsSaved()
    {
        Play.Start();
        // Cleared first, so the later asserts show that the tutorial itself set the flag and
        // stored it.
        GameState.Tutorial = false;
        // Two DownArrow presses from ARCADE pass VERSUS and reach the third menu entry.
        Play.Run("wait 1", "press Return", "wait 2", "press Return", "wait 2", "press DownArrow", "press DownArrow", "press Return");
        Assert.True(Play.Until("[scene] Battle", 3));
        Assert.True(Battle.tutorial);
        Assert.Equal(Fighter.FighterType.TATSUFUMI, GameState.PlayerOne.Type);
        Assert.Equal(Fighter.FighterType.DTRICK, GameState.PlayerTwo.Type);

        Assert.True(Play.Fight("[scene] Title"), Play.Log);
        Assert.True(Play.Log.Contains("TUTORIAL PAGE 1"), Play.Log);
        Assert.True(GameState.Tutorial);
        Assert.Equal("True", PlayerPrefs.GetString("Tutorial"));
    }
}

public class TutorialAfterVersusTests
{
    [Fact]
    public void TatsufumiStillSpeaksInTheTutorialAfterAVersusMatchAgainstHim()
    {
        Play.Versus(4);
        // Player two's moves from its starting fighter land on Tatsufumi, as asserted below.
        Play.Run("press Return", "wait 2.5", "p2 press LeftArrow", "p2 press LeftArrow", "p2 press UpArrow", "p2 press Return");
        Assert.True(Play.Until("[scene] BattleIntro", 5));
        Assert.Equal(Fighter.FighterType.TATSUFUMI, GameState.PlayerTwo.Type);
        Play.Run("wait 3", "press Return");
        // The match's end unloads player two's bank.
        Assert.True(Play.Fight("[scene] CharacterSelect"));

        Play.Run("wait 2", "press Escape");
        Assert.True(Play.Until("[scene] Title", 3));
        Play.Run("wait 2", "press Return", "wait 2", "press DownArrow", "press DownArrow", "press Return");
        Assert.True(Play.Until("[scene] Battle", 3));
        Assert.True(Play.Fight("[scene] Title"), Play.Log);
        // Any logged sound event under Tatsufumi's path passes, showing that his sounds play again
        // after that unload.
        Assert.Contains("[sound] event:/Fighters/Tatsufumi/", Play.Log);
    }
}
