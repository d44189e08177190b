using System.Threading;
using Xunit;

public class SteamTests
{
    [Fact]
    public void FindingSergheisAltSetsItsAchievementAndANewBestIsUploaded()
    {
        Play.Start();
        Play.Run("wait 0.1");
        // The stats arrive through SteamAPI.RunCallbacks on the game's one-second timer.
        Thread.Sleep(1200);
        Play.Run("wait 0.1");
        Assert.DoesNotContain("ALT_COSTUMES", Play.Log);

        GameState.bFoundAlt = true;
        Play.Run("wait 0.1");
        GameState.bFoundAlt = false;
        Assert.Contains("[achievement] ALT_COSTUMES", Play.Log);

        GameState.LoadHighScores();
        GameState.PlayerScore = 99999;
        Assert.True(GameState.IsNewHighScore);
        Assert.Contains("[leaderboard] High Score 99999", Play.Log);
    }
}
