using Xunit;

public class SubtitleTests
{
    static void Match()
    {
        Play.Start("Title");
        GameState.Mode = GameMode.STORY_MODE;
        GameState.DifficultyModifier = 0;
        GameState.MatchNumber = 1;
        GameState.PlayerOne = new Serghei(Fighter.Orientation.FACING_RIGHT);
        GameState.PlayerTwo = new Tatsufumi(Fighter.Orientation.FACING_LEFT);
        Play.Start("BattleIntro");
        Play.Run("wait 3", "press Return");
        Assert.True(Play.Until("[scene] Battle", 5));
    }

    [Fact]
    public void EachInsultIsSubtitledWhileItPlaysOnlyWithSubtitlesOn()
    {
        GameState.Subtitles = true;
        Match();
        Assert.True(Play.Fight("Subtitle: TATSUFUMI TO SERGHEI, LINE "), Play.Log);
        Play.Run("wait 2");
        Assert.False(Play.OnScreen("TATSUFUMI TO SERGHEI"));

        GameState.Subtitles = false;
        Match();
        Assert.True(Play.Fight("[sound] event:/Fighters/Tatsufumi/Battle/Serghei/"));
        Play.Run("wait 0.5");
        Assert.DoesNotContain("Subtitle:", Play.Log);
    }
}
