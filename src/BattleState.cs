/// <summary>
/// The steps of one match, in the order Battle.Update walks through them.
/// </summary>
public enum BattleState
{
    INIT,
    FADE_IN,
    PLAYER_ONE_INTRO,
    PLAYER_TWO_INTRO,
    GET_HYPE,
    PLAYER_ONE_ACT,
    PLAYER_ONE_DISS,
    PLAYER_TWO_REACT,
    PLAYER_TWO_RETORT,
    PLAYER_TWO_ACT,
    PLAYER_TWO_DISS,
    PLAYER_ONE_REACT,
    PLAYER_ONE_RETORT,
    WIN_ANNOUNCEMENT,
    WINNER_OUTRO,
    LOSER_OUTRO,
    HIGH_SCORE_ENTRY,
    FADE_OUT
}
