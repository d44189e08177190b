/*
 * Checks the Steam bridge through the log. Setting bFoundAlt must log the ALT_COSTUMES
 * achievement. Reading IsNewHighScore with a score of 99999 must log that score for the
 * leaderboard.
 */
using System.Threading;
using Xunit;

public class SteamTests
{
    [Fact]
    public void FindingSergheisAltSetsItsAchievementAndANewBestIsUploaded()
    {
        Play.Start();
        Play.Run("wait 0.1");
        Assert.DoesNotContain("ALT_COSTUMES", Play.Log);

        // The stats arrive through SteamAPI.RunCallbacks, run by Update once the game's one-second
        // timer marks them due.
        GameState.bFoundAlt = true;
        // Up to 30 rounds of 100 ms real sleep and a short frame run, about three seconds in all.
        for (int i = 0; i < 30 && !Play.Log.Contains("ALT_COSTUMES"); i++)
        {
            Thread.Sleep(100);
            Play.Run("wait 0.02");
        }
        GameState.bFoundAlt = false;
        Assert.Contains("[achievement] ALT_COSTUMES", Play.Log);

        GameState.LoadHighScores();
        GameState.PlayerScore = 99999;
        Assert.True(GameState.IsNewHighScore);
        Assert.Contains("[leaderboard] High Score 99999", Play.Log);
    }
}
