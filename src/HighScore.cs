/*
 * One high score table entry, pairing a fighter and costume with the player's initials and score.
 */
using UnityEngine;

public class HighScore
{
	public Fighter.FighterType fighter;
	public bool altCostume;
	public string name = "AAA";
	public int score;
	
	public HighScore( Fighter.FighterType fighterType, bool alt, string initials, int highScore )
	{
		fighter = fighterType;
		altCostume = alt;
		name = initials;
		score = highScore;
	}
}
