/*
 * Drives the title screen with scripted key presses and waits, checking how the cursor moves
 * between entries and that choosing EXIT requests a quit.
 */
using Xunit;

public class TitleTests
{
    [Fact]
    public void PressStartOpensTheMenuAndTheSelectionMovesToExitWhichQuits()
    {
        Play.Start();
        Play.Run("wait 3", "press Return", "wait 2", "press Return", "wait 2");
        Assert.True(Play.OnScreen("> ARCADE"));
        Play.Run("press DownArrow", "wait 0.5");
        Assert.True(Play.OnScreen("> VERSUS"));
        // Up twice from VERSUS must reach EXIT.
        Play.Run("press UpArrow", "press UpArrow", "wait 1.1", "press Return", "wait 0.1");
        Assert.Contains("> EXIT", Play.Log);
        Assert.True(UnityEngine.Host.QuitRequested);
    }
}
