/*
 * Tests the story career across matches, each won quickly with Play.Cheat. A won match must raise
 * the score and bring the next opponent from GameState.MATCH_ORDER. A win in the last match must
 * unlock Stag and record the win, then lead through initials entry into the high-score table and
 * on to the credits.
 */
using UnityEngine;
using Xunit;

public class CareerTests
{
    [Fact]
    public void AWonMatchAddsToTheScoreAndMeetsTheNextOpponentInMatchOrder()
    {
        GameState.PlayerScore = 0;
        Play.Match(new Fulana(Fighter.Orientation.FACING_RIGHT));
        Play.Run("wait 3");
        // With no opponent given, SetNextOpponent chose one: for Fulana in match 1, the fighter
        // type that follows Fulana's.
        Assert.Equal(Fighter.FighterType.FULANA + 1, GameState.PlayerTwo.Type);
        Play.Cheat();
        Assert.True(Play.Until("[scene] BattleIntro", 60), Play.Log);
        Assert.Equal(2, GameState.MatchNumber);
        // MATCH_ORDER is indexed by player one's type and a match index, so index 1 is the
        // opponent after the first win.
        Assert.Equal((Fighter.FighterType)GameState.MATCH_ORDER[(int)Fighter.FighterType.FULANA, 1], GameState.PlayerTwo.Type);
        Assert.True(GameState.PlayerScore > 0);
    }

    [Fact]
    public void WinningTheLastMatchUnlocksStagAndTakesTheInitialsIntoTheTable()
    {
        bool unlocked = false;
        System.Action<bool> onUnlock = u => unlocked = u;
        // The handler is removed again before the test ends, because the event is static and would
        // otherwise keep writing into this test's local.
        GameState.onStagUnlock += onUnlock;
        GameState.UnlockedStag = false;
        GameState.LoadHighScores();
        GameState.PlayerScore = 2000;
        // Setting the match number to MAXIMUM_MATCHES makes this the last match. 0.15 is the
        // modifier character select sets for hard, which the HardWinBunny pref checked below
        // depends on.
        Play.Match(new Bunny(Fighter.Orientation.FACING_RIGHT), null, GameState.MAXIMUM_MATCHES, 0.15f);
        Play.Run("wait 3");
        Play.Cheat();
        Assert.True(Play.Until("WINS!", 60), Play.Log);
        Play.Run("wait 10");
        Assert.Equal(BattleState.HIGH_SCORE_ENTRY, Host.All<Battle>()[0].battleState);
        Assert.True(unlocked && GameState.UnlockedStag);
        Assert.True(GameState.bAltBunny);
        Assert.Equal("True", PlayerPrefs.GetString("HardWinBunny"));

        // Q is typed, Escape adds nothing, X is typed and then removed by Backspace, and Z and Y
        // follow, so Return saves "QZY" as the first entry.
        Play.Run("press Q", "press Escape", "press X", "press Backspace", "press Z", "press Y", "press Return");
        GameState.onStagUnlock -= onUnlock;
        Assert.Equal("QZY", GameState.HighScores[0].name);
        Assert.Equal("QZY", PlayerPrefs.GetString("Name0"));
        Assert.True(PlayerPrefs.GetInt("Score0") > 2000);
        Assert.True(Play.Until("[scene] Credits", 5));
    }
}
