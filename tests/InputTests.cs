/*
 * The first keyboard to press Return becomes player one, and the other, via "p2 press", becomes
 * player two. A later Return from keyboard one assigns nothing, so the log shows two assignments.
 */
using RavingBots.MultiInput;
using Xunit;

public class InputTests
{
    [Fact]
    public void FirstKeyboardPressedIsPlayerOneAndTheOtherKeyboardPlayerTwo()
    {
        Play.Start();
        Play.Run("wait 1", "press Return", "wait 0.1", "p2 press Return", "wait 0.1");
        Assert.Same(InputState.Keyboards[0], InputDetect.PlayerOne);
        Assert.Same(InputState.Keyboards[1], InputDetect.PlayerTwo);

        Play.Run("press Return", "wait 0.1");
        Assert.Equal(2, Play.Log.Split("Assigning device").Length - 1);
    }
}
