using Xunit;

public class VersusTests
{
    [Fact]
    public void PlayerTwoWinsAFourBeatMatchOnTheSecondKeyboardAndBothReturnToCharacterSelect()
    {
        Play.Versus(8);
        Assert.True(Play.OnScreen("VERSUS MODE"));

        // Player one: Bunny, then the beats row down to 4, then confirm.
        Play.Run("press DownArrow", "press DownArrow", "press LeftArrow", "press Return");
        Assert.Equal(4, GameState.VersusBeats);
        Play.Run("wait 1.1", "press Return", "wait 2.5");
        Assert.Equal(Fighter.FighterType.BUNNY, GameState.PlayerOne.Type);
        // Player two, on the other keyboard: from Serghei one to the left, Fulana.
        Play.Run("p2 press LeftArrow", "p2 press Return");
        Assert.True(Play.Until("[scene] BattleIntro", 5));
        Assert.Equal(Fighter.FighterType.FULANA, GameState.PlayerTwo.Type);

        Play.Run("wait 3", "press Return");
        Assert.True(Play.Until("[scene] Battle", 5));
        Assert.True(Play.Fight("[scene] CharacterSelect", playerTwo: true), Play.Log);
        Assert.Contains("FULANA WINS!", Play.Log);
        Assert.True(GameState.PlayerOneLostVersus);
    }
}
