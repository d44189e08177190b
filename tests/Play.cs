using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as the start program does: one Game for the whole run (its log hooks are
/// static), a fresh prefs file and a fresh set of objects for each test.
/// </summary>
public static class Play
{
    static readonly StringWriter log = new StringWriter();
    public static readonly Player.Game Game = new Player.Game(log);

    /// <summary>Clean prefs, no objects, then the scene loaded as the start program loads it.</summary>
    public static void Start(string scene = "Title")
    {
        Environment.SetEnvironmentVariable("GAME_PREFS", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid() + ".txt"));
        PlayerPrefs.Reload();
        Host.Reset();
        // A new run: the last test may have quit the game.
        typeof(Music).GetField("isQuitting", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        TitleManager.firstVisit = true;
        Tatsufumi.loadedBank = Bunny.loadedBank = DTrick.loadedBank = Fulana.loadedBank = Serghei.loadedBank = Stag.loadedBank = false;
        UnityEngine.Random.InitState(7);
        log.GetStringBuilder().Clear();
        // Loads once per process, so a test's own settings are not overwritten later.
        GameState.Load();
        Game.Start(scene);
    }

    public static string Log { get { return log.ToString(); } }

    /// <summary>Versus from the title: keyboard 1 and keyboard 2 each press Return there, then character select.</summary>
    public static void Versus(int beats)
    {
        Start();
        GameState.VersusBeats = beats;
        Run("wait 1", "press Return", "wait 2", "p2 press Return", "wait 2", "press DownArrow", "press Return");
        Assert.True(Until("[scene] CharacterSelect", 3));
        Run("wait 2");
    }

    /// <summary>An arcade match from the VS screen into the battle; no opponent given: the career's next.</summary>
    public static void Match(Fighter one, Fighter two = null, int match = 1, float difficulty = 0)
    {
        Start("Title");
        GameState.Mode = GameMode.STORY_MODE;
        GameState.MatchNumber = match;
        GameState.DifficultyModifier = difficulty;
        GameState.PlayerOne = one;
        GameState.PlayerTwo = two;
        if (two == null) GameState.SetNextOpponent();
        Start("BattleIntro");
        Run("wait 3", "press Return");
        Assert.True(Until("[scene] Battle", 5));
    }

    public static void Run(params string[] commands)
    {
        foreach (string c in commands) Game.Command(c);
    }

    /// <summary>Runs frames until the log shows the text anew (or the time runs out).</summary>
    public static bool Until(string text, float seconds = 60)
    {
        int from = Log.Length;
        for (int i = 0; i < seconds * 60 && Log.IndexOf(text, from) < 0; i++) Game.Frames(1);
        return Log.IndexOf(text, from) >= 0;
    }

    static readonly string[] insults = { "FATASS", "WANKER", "DUMBASS", "IDIOT", "DORK", "JERK", "LOSER", "MORON", "CRAPPY", "TOILET", "NERD", "BORING" };
    static int nextInsult;

    /// <summary>
    /// Plays one player's side of the match in the scene as a player would: on each beat of an
    /// open beat window, the next letter of an insult when dissing, the opponent's letter when
    /// retorting; Return closes each tutorial page. Stops when the log shows the text anew.
    /// </summary>
    public static bool Fight(string until, bool typing = true, int maxBeats = 600, bool playerTwo = false)
    {
        string diss = "";
        int from = Log.Length;
        for (int n = 0; n < maxBeats && Log.IndexOf(until, from) < 0; n++)
        {
            Game.Beat();
            Battle battle = Host.All<Battle>().FirstOrDefault();
            if (battle != null && battle.tutorialWindow.IsOpen) Run("press Return");
            if (!typing || battle == null || !battle.beatWindow.Ready) continue;
            int slot = battle.beatNumber - 5;
            char[] letters = (char[])typeof(Battle).GetField("diss", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(battle);
            if (slot < 0 || slot >= letters.Length) continue;
            char letter = ' ';
            if (battle.battleState == (playerTwo ? BattleState.PLAYER_TWO_ACT : BattleState.PLAYER_ONE_ACT))
            {
                if (slot == 0)
                    for (diss = ""; diss.Length < letters.Length; ) diss += insults[nextInsult++ % insults.Length];
                letter = diss[slot];
            }
            else if (battle.battleState == (playerTwo ? BattleState.PLAYER_TWO_REACT : BattleState.PLAYER_ONE_REACT))
                letter = letters[slot];
            if (char.IsLetter(letter)) Run((playerTwo ? "p2 press " : "press ") + char.ToUpperInvariant(letter));
        }
        return Log.IndexOf(until, from) >= 0;
    }

    /// <summary>Pauses, turns on the cheat keys, and takes the opponent's life with F8.</summary>
    public static void Cheat()
    {
        Run("press Escape", "wait 1.1", "press Backslash", "wait 0.1", "press Escape", "wait 1.1", "press F8", "wait 0.1", "press F8", "wait 0.1", "press F8");
    }

    public static bool OnScreen(string text) { return Game.ScreenTexts().Any(t => t.Contains(text)); }
}
