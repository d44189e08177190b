using RavingBots.MultiInput;

/// <summary>
/// The keys each player uses on the character select screen, on their own keyboard. They are the
/// same keys as the single-keyboard controls beside them in CharacterSelect.
/// </summary>
public static class CharacterSelectInput
{
    public const InputCode P1_LEFT = InputCode.UpArrow;
    public const InputCode P1_RIGHT = InputCode.DownArrow;
    public const InputCode P1_RIGHT_LEFT = InputCode.LeftArrow;
    public const InputCode P1_RIGHT_RIGHT = InputCode.RightArrow;
    public const InputCode P2_LEFT = InputCode.UpArrow;
    public const InputCode P2_RIGHT = InputCode.DownArrow;
    public const InputCode P2_RIGHT_LEFT = InputCode.LeftArrow;
    public const InputCode P2_RIGHT_RIGHT = InputCode.RightArrow;
    public const InputCode CONFIRM = InputCode.Return;
    public const InputCode ACTION = InputCode.Space;
}
