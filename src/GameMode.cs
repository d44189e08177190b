/// <summary>
/// What the game is played as: the arcade career (story), two players, or the practice mode that
/// needs no second keyboard.
/// </summary>
public enum GameMode { STORY_MODE, VERSUS_MODE, TRAINING }
