using UnityEngine;
using Xunit;

public class TutorialTests
{
    [Fact]
    public void TheTutorialRunsThroughItsPagesBackToTheTitleAndIsSaved()
    {
        Play.Start();
        GameState.Tutorial = false;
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
