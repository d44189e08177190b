/*
 * Plays Serghei against Tatsufumi twice. With subtitles on, the opponent's insult line must be
 * subtitled and gone two seconds later. With them off, the insult sound still plays but no
 * subtitle is logged.
 */
using Xunit;

public class SubtitleTests
{
    static void Match()
    {
        Play.Match(new Serghei(Fighter.Orientation.FACING_RIGHT), new Tatsufumi(Fighter.Orientation.FACING_LEFT));
    }

    [Fact]
    public void EachInsultIsSubtitledWhileItPlaysOnlyWithSubtitlesOn()
    {
        Match();
        GameState.Subtitles = true;
        Assert.True(Play.Fight("Subtitle: TATSUFUMI TO SERGHEI, LINE "), Play.Log);
        Play.Run("wait 2");
        Assert.False(Play.OnScreen("TATSUFUMI TO SERGHEI"));

        Match();
        GameState.Subtitles = false;
        Assert.True(Play.Fight("[sound] event:/Fighters/Tatsufumi/Battle/Serghei/"));
        Play.Run("wait 0.5");
        Assert.DoesNotContain("Subtitle:", Play.Log);
    }
}
