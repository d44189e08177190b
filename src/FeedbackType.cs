/// <summary>
/// How one typed letter landed against the beat.
/// </summary>
public enum FeedbackType { PERFECT, GREAT, GOOD, MISS, WRONG }
