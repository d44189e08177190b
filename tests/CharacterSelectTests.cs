/*
 * Tests the character select and VS screens through key presses. Arcade starts the game, clears
 * the Stag unlock and the difficulty, and presses Return through the title menus into character
 * select. The tests then move the pointer with arrow keys. They check GameState's fighter,
 * difficulty, costume and opponent, the select sounds in the log and the texts on screen.
 */
using Xunit;

public class CharacterSelectTests
{
    static void Arcade()
    {
        Play.Start();
        GameState.UnlockedStag = false;
        GameState.DifficultyModifier = 0;
        Play.Run("wait 1", "press Return", "wait 2", "press Return", "wait 2", "press Return");
        Assert.True(Play.Until("[scene] CharacterSelect", 3));
        Play.Run("wait 2");
    }

    [Fact]
    public void SergheiOnHardInHisAltCostumeMeetsHisFirstOpponentThenTheVsScreenAndTheBattle()
    {
        Arcade();
        // These presses end with Serghei chosen, the modifier at 0.15 and the alternate costume
        // found.
        Play.Run("press RightArrow", "press DownArrow", "press RightArrow", "press DownArrow", "press RightArrow", "press Return", "press Space");
        Assert.Equal(0.15f, GameState.DifficultyModifier);
        Assert.True(GameState.bFoundAlt);
        // Cleared at once, because GameState is static and the flag would carry into later tests.
        GameState.bFoundAlt = false;
        Play.Run("wait 1", "press Return");
        Assert.Contains("[sound] event:/FighterSelection/SergheiSelect/", Play.Log);
        // The opponent's select sound follows player one's within three seconds.
        Assert.True(Play.Until("[sound] event:/FighterSelection/FumiSelect/", 3));
        Assert.Equal(Fighter.FighterType.SERGHEI, GameState.PlayerOne.Type);
        Assert.True(GameState.PlayerOne.AltCostume);
        Assert.Equal((Fighter.FighterType)GameState.MATCH_ORDER[(int)Fighter.FighterType.SERGHEI, 0], GameState.PlayerTwo.Type);

        // Waits up to 6 s for the story text before the first match, then pages through it with
        // Return.
        Assert.True(Play.Until("Following the 1959 mission", 6));
        Play.Run("wait 1.1", "press Return", "wait 1.1", "press Return", "wait 1.1", "press Return");
        Assert.True(Play.Until("[scene] BattleIntro", 3));
        Assert.True(Play.Until("[scene] Battle", 20));
    }

    [Fact]
    public void TheVsScreenBuildsAMissingPlayerTwoFacingPlayerOne()
    {
        Play.Start();
        GameState.PlayerOne = new Serghei(Fighter.Orientation.FACING_RIGHT);
        GameState.PlayerTwo = null;
        // Play.Start resets prefs and objects but not GameState's static fighters, so the player
        // one set in between reaches the intro with player two missing.
        Play.Start("BattleIntro");
        Play.Run("wait 0.1");
        Assert.Equal(Fighter.Orientation.FACING_LEFT, GameState.PlayerTwo.Facing);
    }

    [Fact]
    public void StagCannotBePickedWhileLockedAndCanOnceUnlocked()
    {
        Arcade();
        Assert.True(Play.OnScreen("LOCKED"));
        // While Stag is locked, two presses right land on DIETRICH. Once he is unlocked, the same
        // two presses land on B. STAG, so the locked slot is passed over.
        Play.Run("press RightArrow", "press RightArrow");
        Assert.True(Play.OnScreen("> DIETRICH"));
        Play.Run("press Return");
        Assert.Contains("[sound] event:/FighterSelection/DietrichSelect/", Play.Log);
        Play.Run("wait 3");
        Assert.Equal(Fighter.FighterType.DTRICK, GameState.PlayerOne.Type);

        Arcade();
        // Set after Arcade, which clears it. Going back to the title and in again lets character
        // select read the new value.
        GameState.UnlockedStag = true;
        Play.Run("press Escape");
        Assert.True(Play.Until("[scene] Title", 3));
        Play.Run("wait 2", "press Return", "wait 2", "press Return");
        Assert.True(Play.Until("[scene] CharacterSelect", 3));
        Play.Run("wait 2", "press RightArrow", "press RightArrow");
        Assert.False(Play.OnScreen("LOCKED"));
        Assert.True(Play.OnScreen("> B. STAG"));
        GameState.UnlockedStag = false;
    }
}
