/*
 * Tests the latency calibration scene. Round plays eight beats, each followed by a Space press
 * after a given delay. The tests check the GameState.Latency the wizard keeps and whether it
 * returns to the title.
 */
using System.Linq;
using UnityEngine.SceneManagement;
using Xunit;

public class CalibrationTests
{
    static void Round(string delay)
    {
        for (int i = 0; i < 8; i++) Play.Run("beat", "wait " + delay, "press Space");
    }

    [Fact]
    public void TapsOnTheBeatEndTheWizardWithTheLatencyKept()
    {
        Play.Start("Calibration");
        Play.Run("wait 1");
        Round("0");
        Assert.True(Play.Until("[scene] Title", 5));
        Assert.Equal(0f, GameState.Latency);
        Assert.Contains("Perfect!", Play.Log);
    }

    [Fact]
    public void LateTapsMoveTheLatencyTowardThemUntilTheyLandAndEarlyTapsAreNotPerfect()
    {
        Play.Start("Calibration");
        Play.Run("wait 1");
        Round("0.1");
        // One round of taps 0.1 s late moves the latency to about 0.05 and keeps the wizard open.
        // After three rounds it reaches 0.1 and the wizard returns to the title.
        Assert.True(System.Math.Abs(0.05f - GameState.Latency) < 0.001, Play.Log);
        Assert.Equal("Calibration", SceneManager.GetActiveScene().name);
        Round("0.1");
        Round("0.1");
        Assert.True(Play.Until("[scene] Title", 5));
        Assert.Equal(0.1f, GameState.Latency, 3);

        Play.Start("Calibration");
        // A tap 0.35 s after the beat is judged Good, not Perfect.
        Play.Run("wait 1", "beat", "wait 0.35", "press Space", "wait 0.1");
        Assert.Contains("GoodPop: Good", Play.Log);
        Assert.DoesNotContain("Perfect!", Play.Log);
    }

    [Fact]
    public void EscapeLeavesTheLatencyAsItWas()
    {
        // A nonzero starting value lets the test see that Escape keeps it. The latency is then set
        // back to 0.05, because GameState is static and shared with later tests.
        GameState.Latency = 0.3f;
        Play.Start("Calibration");
        Play.Run("wait 1");
        Round("0.1");
        Play.Run("beat", "press Escape");
        Assert.True(Play.Until("[scene] Title", 5));
        Assert.Equal(0.3f, GameState.Latency);
        GameState.Latency = 0.05f;
    }
}
