/// <summary>
/// The language of a subtitle set.
/// </summary>
public enum LanguageType { ENGLISH }
