/// <summary>
/// Frame counts of the sprite animations; the value is the number of frames.
/// </summary>
public enum AnimationFrameCountType { ONE = 1, TWO = 2, FIVE = 5, EIGHT = 8 }
