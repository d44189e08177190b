/*
 * Tests battles in two ways. One way plays whole matches frame by frame: Play.Match sets up the
 * fighters and enters the battle scene, Play.Fight, Run and Cheat drive it, and the game log is
 * checked. The other calls BattleFunctions and Randomizer directly, with GameState set by hand.
 * The scene tests read the live Battle through Host.All, so they rely on Play.Match having just
 * loaded it. The rule tests call Players first, because the rules read GameState's mode and
 * fighters and keep their insult list and specials in static state.
 */
using UnityEngine;
using System.Collections.Generic;
using Xunit;

public class BattleTests
{
    [Fact]
    public void TypingInsultsOnTheBeatWinsTheMatch()
    {
        Play.Match(new Serghei(Fighter.Orientation.FACING_RIGHT), new Tatsufumi(Fighter.Orientation.FACING_LEFT));
        // Fight types player one's insults letter by letter on each ready beat and retorts with
        // the opponent's letters. It returns false if "WINS" is not logged within 600 beats, and
        // the whole log then becomes the failure message.
        Assert.True(Play.Fight("WINS"), Play.Log);
        // Winning alone is not enough: the on-beat typing must also have logged PerfectPop.
        Assert.Contains("PerfectPop", Play.Log);
    }

    [Fact]
    public void AKeyWhoseNameIsNotOneLetterTypesNothingInADiss()
    {
        Play.Match(new Serghei(Fighter.Orientation.FACING_RIGHT), new Tatsufumi(Fighter.Orientation.FACING_LEFT));
        Battle battle = Host.All<Battle>()[0];
        // Beats on, closing any tutorial page with Return, until player one may type: a ready beat
        // window in PLAYER_ONE_ACT past beat 5. Play.Fight counts letter slots as beatNumber - 5,
        // so this is past the first slot. The loop gives up after 200 beats.
        for (int n = 0; n < 200 && !(battle.beatWindow.Ready && battle.battleState == BattleState.PLAYER_ONE_ACT && battle.beatNumber > 5); n++)
        {
            Play.Game.Beat();
            if (battle.tutorialWindow.IsOpen) Play.Run("press Return");
        }
        // LeftShift has a key name longer than one letter. No log entry may then read "beat", a
        // number and ": L", which is how the name cut to its first letter would show.
        Play.Run("press LeftShift", "wait 0.1");
        Assert.DoesNotMatch(@"beat\d+: L", Play.Log);
    }
}

public class StagVictoryTests
{
    [Fact]
    public void StagInHisAltCostumeWinsOnHisAltVictoryFrames()
    {
        Stag stag = new Stag(Fighter.Orientation.FACING_RIGHT);
        // Set before Match, so the costume is already chosen when the battle scene builds the
        // avatar.
        stag.AltCostume = true;
        Play.Match(stag, new Bunny(Fighter.Orientation.FACING_LEFT));
        Play.Cheat();
        Assert.True(Play.Until("STAG WINS!", 20), Play.Log);
        Play.Run("wait 1");
        FighterAvatar avatar = Host.All<Battle>()[0].playerOneAvatar;
        // altStagVictorySprite holds several frames, and the sprite on show one second after the
        // win must be one of them.
        Assert.Contains(avatar.stagVictory.sprite, avatar.altStagVictorySprite);
    }
}

public class LostMatchTests
{
    [Fact]
    public void PressingNothingLosesTheMatchAndRetryMeetsTheSameOpponent()
    {
        Play.Match(new Bunny(Fighter.Orientation.FACING_RIGHT), new Stag(Fighter.Orientation.FACING_LEFT), 2);
        // With typing off, Fight only advances beats and closes tutorial pages, so player one
        // never attacks and the match, here match 2, runs on to GAME OVER.
        Assert.True(Play.Fight("GAME OVER", false), Play.Log);
        Assert.Contains("STAG WINS!", Play.Log);

        // Return on the game-over screen retries: the intro loads again with the match number
        // still 2 and Stag still the opponent.
        Play.Run("wait 0.5", "press Return");
        Assert.True(Play.Until("[scene] BattleIntro", 5));
        Assert.Equal(2, GameState.MatchNumber);
        Assert.Equal(Fighter.FighterType.STAG, GameState.PlayerTwo.Type);
    }
}

public class PauseTests
{
    [Fact]
    public void EscapePausesResumeGoesOnAndQuitReturnsToTitle()
    {
        Play.Match(new DTrick(Fighter.Orientation.FACING_RIGHT), new Fulana(Fighter.Orientation.FACING_LEFT));
        // Escape pauses during the match. The 1.1-second waits are the same as those Play.Cheat
        // leaves between pause-menu presses.
        Play.Run("wait 3", "press Escape", "wait 0.1");
        Assert.True(GameState.Paused);
        Assert.True(Play.OnScreen("PAUSED"));

        Play.Run("wait 1.1", "press Return", "wait 0.1");
        Assert.False(GameState.Paused);
        Assert.False(Play.OnScreen("PAUSED"));

        // Pauses again and moves down to the second menu entry. pausePointers[1] being enabled
        // shows the pointer sits there when Return quits to the title.
        Play.Run("wait 1.1", "press Escape", "wait 1.1", "press DownArrow", "press Return");
        Battle battle = Host.All<Battle>()[0];
        Assert.True(battle.pausePointers[1].enabled);
        Assert.True(Play.Until("[scene] Title", 5));
    }
}

public class BattleRuleTests
{
    /// <summary>
    /// The mode and both fighters must be set before any rule call. The insults load only while the
    /// static list is empty, so repeated calls do not load them twice. The specials are reset so
    /// each test starts from the same meters.
    /// </summary>
    static void Players(Fighter one, Fighter two)
    {
        GameState.Mode = GameMode.STORY_MODE;
        GameState.PlayerOne = one;
        GameState.PlayerTwo = two;
        if (BattleFunctions.commonInsults.Count == 0) BattleFunctions.LoadInsults();
        BattleFunctions.ResetSpecials();
    }

    [Fact]
    public void EasyDifficultiesWidenTheTimingWindowsAndNormalKeepsTheDeviation()
    {
        Players(new Bunny(Fighter.Orientation.FACING_RIGHT), new DTrick(Fighter.Orientation.FACING_LEFT));
        GameState.DifficultyModifier = -0.4f;
        // With modifier -0.4, a Bunny's deviation of -0.12 becomes 0.04 and one of 0.2 becomes
        // 0.14. With -0.2, 0.12 becomes 0.14.
        Assert.Equal(0.04f, BattleFunctions.PlayerDeviation(-0.12f));
        Assert.Equal(0.14f, BattleFunctions.PlayerDeviation(0.2f));
        GameState.DifficultyModifier = -0.2f;
        Assert.Equal(0.14f, BattleFunctions.PlayerDeviation(0.12f));
        GameState.DifficultyModifier = 0f;
        // At modifier 0 the deviation comes back unchanged for Bunny. Stag as player one maps 0.2
        // to 0.15 and -0.2 to -0.15, compared to four decimals because of float error.
        Assert.Equal(-0.12f, BattleFunctions.PlayerDeviation(-0.12f));
        GameState.PlayerOne = new Stag(Fighter.Orientation.FACING_RIGHT);
        Assert.Equal(0.15f, BattleFunctions.PlayerDeviation(0.2f), 4);
        Assert.Equal(-0.15f, BattleFunctions.PlayerDeviation(-0.2f), 4);
    }

    [Fact]
    public void DamageRewardsInsultsAndTimingAndPunishesFlubsAndStaleDisses()
    {
        Players(new Bunny(Fighter.Orientation.FACING_RIGHT), new DTrick(Fighter.Orientation.FACING_LEFT));
        char[] diss = "FATASSXX".ToCharArray();
        List<string> previous = new List<string>();
        // Eight PERFECT letters, six of them an insult: 80 * (1 + 6/8 * 0.25) = 95.
        Assert.Equal(95, BattleFunctions.Damage(8, 8 * 80, true, false, diss, previous));
        // Without an insult among the letters, two perfect letters earn 30, the same as no letters
        // at all.
        Assert.Equal(30, BattleFunctions.Damage(2, 2 * 80, true, false, "AB      ".ToCharArray(), previous));
        Assert.Equal(30, BattleFunctions.Damage(0, 0, true, false, diss, previous));
        // Setting the fourth argument turns the zero-letter result from 30 into 80.
        Assert.Equal(80, BattleFunctions.Damage(0, 0, true, true, diss, previous));
        previous.Add(Battle.StrippedDiss(diss));
        // Once the stripped diss is in previous, the same eight perfect letters drop from 95 to
        // 40.
        Assert.Equal(40, BattleFunctions.Damage(8, 8 * 80, true, false, diss, previous));
    }

    [Fact]
    public void RetortingAnInsultShutsItDownForTheOpponent()
    {
        Players(new Bunny(Fighter.Orientation.FACING_RIGHT), new DTrick(Fighter.Orientation.FACING_LEFT));
        List<string> previous = new List<string>();
        // The first DORK moves P2Special to 58. The call with both flags set then leaves P2Special
        // at 54 and P1Special at 58.
        BattleFunctions.ProcessSpecial("DORK....".ToCharArray(), false, false, previous);
        Assert.Equal(58f, BattleFunctions.P2Special);
        BattleFunctions.ProcessSpecial("DORK....".ToCharArray(), true, true, previous);
        Assert.Equal(54f, BattleFunctions.P2Special);
        Assert.Equal(58f, BattleFunctions.P1Special);
        BattleFunctions.ProcessSpecial("DORKY...".ToCharArray(), false, false, previous);
        Assert.Equal(64f, BattleFunctions.P2Special);
        // After that, DORKY gives 64, but DORK again takes P2Special from 64 down to 60.
        BattleFunctions.ProcessSpecial("DORK....".ToCharArray(), false, false, previous);
        Assert.Equal(60f, BattleFunctions.P2Special);
    }

    [Fact]
    public void ComputerLinesArePickedAmongTheLeastUsed()
    {
        int[] counts = { 2, 0, 1, 0 };
        for (int i = 0; i < 20; i++)
            Assert.Contains(Randomizer.RandomInt(0, 3, counts), new[] { 1, 3 });
        // When min equals max, that one value comes back whatever the counts.
        Assert.Equal(2, Randomizer.RandomInt(2, 2, counts));
        for (int i = 0; i < 50; i++)
            Assert.InRange(Randomizer.RandomInt(0, 1), 0, 1);
    }
}
