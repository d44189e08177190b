using Xunit;

public class BattleTests
{
    static void Match(Fighter one, Fighter two)
    {
        Play.Start("Title");
        GameState.Mode = GameMode.STORY_MODE;
        GameState.DifficultyModifier = 0;
        GameState.PlayerOne = one;
        GameState.PlayerTwo = two;
        Play.Start("BattleIntro");
        Play.Run("wait 3", "press Return");
        Assert.True(Play.Until("[scene] Battle", 5));
    }

    [Fact]
    public void TypingInsultsOnTheBeatWinsTheMatch()
    {
        Match(new Serghei(Fighter.Orientation.FACING_RIGHT), new Tatsufumi(Fighter.Orientation.FACING_LEFT));
        Assert.True(Play.Fight("WINS"), Play.Log);
        Assert.Contains("PerfectPop", Play.Log);
    }
}
