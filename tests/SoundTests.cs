/*
 * Checks that the title screen's items appear at the music's markers and that press-start changes
 * colour on a beat. It also checks that Sound.AudioOffset follows GameState.Latency.
 */
using UnityEngine;
using Xunit;

public class SoundTests
{
    [Fact]
    public void TitleIntroMovesOnAtItsMarkersAndPressStartBlinksOnTheBeat()
    {
        Play.Start();
        Play.Run("wait 4");
        Assert.False(Play.OnScreen("STORY"));
        Play.Run("wait 3");
        Assert.True(Play.OnScreen("STORY"));      // the Story marker
        Assert.True(Play.Until("event:/SFX/TitleCrash", 12));   // StartCrash
        Play.Run("wait 2");

        TitleManager title = Host.All<TitleManager>()[0];
        Color before = title.pressStart.color;
        bool changed = false;
        // Tries up to four beats, comparing press-start's colour 0.3 s after each one with the
        // colour before.
        for (int i = 0; i < 4 && !changed; i++)
        {
            Play.Run("beat", "wait 0.3");
            changed = title.pressStart.color != before;
        }
        Assert.True(changed);
    }

    [Fact]
    public void LatencyIsTheBeatClocksAudioOffset()
    {
        GameState.Latency = 0.2f;
        Assert.Equal(0.2f, Sound.AudioOffset);
        // Set back to 0.05, because the latency is static and shared with later tests.
        GameState.Latency = 0.05f;
    }
}
