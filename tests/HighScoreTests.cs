/*
 * Checks high-score placement against the table LoadHighScores gives with fresh prefs. A score of
 * 500 at modifier 0.3 is saved and read back with its name, score and fighter. A score of 100 is
 * not new.
 */
using Xunit;

public class HighScoreTests
{
    [Fact]
    public void NewScoreIsPlacedInOrderWithItsDifficultyAndReadBack()
    {
        Play.Start();
        GameState.LoadHighScores();
        GameState.PlayerOne = new Serghei(Fighter.Orientation.FACING_RIGHT);
        GameState.DifficultyModifier = 0.3f;
        GameState.PlayerScore = 500;

        Assert.True(GameState.IsNewHighScore);
        GameState.AddNewHighScore("ABC");

        // Hard triples the score: 1500 sorts between 1583 and 1434.
        Assert.Equal(1, GameState.mostRecentHighScore);
        GameState.LoadHighScores();
        // After the insert, the reloaded table still holds ten entries, and the former second
        // score, 1434, moves to index 2.
        Assert.Equal(10, GameState.HighScores.Count);
        Assert.Equal("ABC", GameState.HighScores[1].name);
        Assert.Equal(1500, GameState.HighScores[1].score);
        Assert.Equal(Fighter.FighterType.SERGHEI, GameState.HighScores[1].fighter);
        Assert.Equal(1434, GameState.HighScores[2].score);
        // Reset because the modifier is static and later tests expect 0.
        GameState.DifficultyModifier = 0;
    }

    [Fact]
    public void ScoreBelowTheTableIsNotNew()
    {
        Play.Start();
        GameState.LoadHighScores();
        GameState.PlayerScore = 100;
        Assert.False(GameState.IsNewHighScore);
    }
}
