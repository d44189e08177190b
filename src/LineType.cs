/// <summary>
/// The kind of voice line a subtitle belongs to.
/// </summary>
public enum LineType { INSULT }
