using UnityEngine;
using Xunit;

public class CareerTests
{
    static void Arcade(Fighter one, int match, float difficulty = 0)
    {
        Play.Start("Title");
        GameState.Mode = GameMode.STORY_MODE;
        GameState.MatchNumber = match;
        GameState.DifficultyModifier = difficulty;
        GameState.PlayerOne = one;
        GameState.SetNextOpponent();
        Play.Start("BattleIntro");
        Play.Run("wait 3", "press Return", "wait 5");
    }

    [Fact]
    public void AWonMatchAddsToTheScoreAndMeetsTheNextOpponentInMatchOrder()
    {
        GameState.PlayerScore = 0;
        Arcade(new Fulana(Fighter.Orientation.FACING_RIGHT), 1);
        Assert.Equal(Fighter.FighterType.FULANA + 1, GameState.PlayerTwo.Type);
        Play.Cheat();
        Assert.True(Play.Until("[scene] BattleIntro", 60), Play.Log);
        Assert.Equal(2, GameState.MatchNumber);
        Assert.Equal((Fighter.FighterType)GameState.MATCH_ORDER[(int)Fighter.FighterType.FULANA, 1], GameState.PlayerTwo.Type);
        Assert.True(GameState.PlayerScore > 0);
    }

    [Fact]
    public void WinningTheLastMatchUnlocksStagAndTakesTheInitialsIntoTheTable()
    {
        bool unlocked = false;
        System.Action<bool> onUnlock = u => unlocked = u;
        GameState.onStagUnlock += onUnlock;
        GameState.UnlockedStag = false;
        GameState.LoadHighScores();
        GameState.PlayerScore = 2000;
        Arcade(new Bunny(Fighter.Orientation.FACING_RIGHT), GameState.MAXIMUM_MATCHES, 0.15f);
        Play.Cheat();
        Assert.True(Play.Until("WINS!", 60), Play.Log);
        Play.Run("wait 10");
        Assert.Equal(BattleState.HIGH_SCORE_ENTRY, Object.FindObjectOfType<Battle>().battleState);
        Assert.True(unlocked && GameState.UnlockedStag);
        Assert.True(GameState.bAltBunny);
        Assert.Equal("True", PlayerPrefs.GetString("HardWinBunny"));

        Play.Run("press Q", "press Escape", "press X", "press Backspace", "press Z", "press Y", "press Return");
        GameState.onStagUnlock -= onUnlock;
        Assert.Equal("QZY", GameState.HighScores[0].name);
        Assert.Equal("QZY", PlayerPrefs.GetString("Name0"));
        Assert.True(PlayerPrefs.GetInt("Score0") > 2000);
        Assert.True(Play.Until("[scene] Credits", 5));
    }
}
