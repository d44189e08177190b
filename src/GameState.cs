/*
 * Holds the game's shared state in one static class: the current fighters, the mode, story-mode
 * match progress and difficulty, plus settings and unlock flags mirrored into PlayerPrefs. Load()
 * must run once at startup. It reads every saved preference and the high score table and preloads
 * shared content, and a flag stops later calls from repeating that work. Most setters write their
 * value back to PlayerPrefs and save, so a change persists at once. The high score list is filled
 * from saved keys or the built-in defaults, kept in descending order, and rewritten whenever a
 * score is added. Every scene change fades out, loads the scene, then fades back in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;
using RavingBots.MultiInput;

/// <summary>
/// Static, so its fields outlive scene loads for the whole session, while the persisted values also
/// survive restarts through their PlayerPrefs keys.
/// </summary>
public static class GameState
{
	// The current or last match's fighters
	private static Fighter playerOne = null;
	/// <summary>
	/// Set either directly through PlayerTwo or, in story mode, by SetNextOpponent from
	/// MATCH_ORDER.
	/// </summary>
	private static Fighter playerTwo = null;

	// How many matches are played per career
	public const int MAXIMUM_MATCHES = 5;

	// What gamemode the game is played under
	private static GameMode gameMode = GameMode.STORY_MODE;

	// Which difficulty the game is played under
	private static float difficultyModifier = 0; // 0 = Normal, +0.3 = Hard, -0.2 = Easy, -0.4 = Very Easy

	// Whether the computer asked about the tutorial yet in this session
	private static bool showTutorial = true;

	// Whether the computer asked about controlling characters or fingers
	private static bool showSetup = true;

	// Which number match the player is up to in their career
	private static int matchNumber = 1;

	// Whether the player lost their most recent versus match
	private static bool playerOneLostVersus = true;

	// How many versus matches in a row P1 has won
	private static int versusBeats = 8;


	// Windowed by default
	private static bool bFullscreen = false;

	// 640x480 by default
	private static int resX = 640;
	/// <summary>
	/// LoadResolution overwrites both from the X and Y keys and uses these same numbers as its
	/// defaults.
	/// </summary>
	private static int resY = 480;


	// Whether the Stag is unlocked or not
	private static bool bUnlockedStag = false;

	// Whether the tutorial has been seen
	private static bool bTutorial = false;

	// Persistent data for unlocking and tallying player data
	// This data is maintained across sessions, unless ClearPlayerData() is called
	public static bool bFumi = false;
	public static bool bBunny = false;
	public static bool bDietrich = false;
	public static bool bFulana = false;
	public static bool bSerghei = false;
	public static bool bStag = false;
	/// <summary>
	/// The Alt flags are stored under the HardWin keys in LoadProfileUnlock and SaveProfileUnlock.
	/// </summary>
	public static bool bAltFumi = false;
	public static bool bAltBunny = false;
	public static bool bAltDietrich = false;
	public static bool bAltFulana = false;
	public static bool bAltSerghei = false;
	public static bool bAltStag = false;
	/// <summary>
	/// Stored under the key BadLose.
	/// </summary>
	public static bool bLoseFinal = false;
	public static bool bFFSMichael = false;
	public static bool bFoundAlt = false;
	public static bool bGoku = false;

	// Player input delay
	private static float inputLatency = 0.05f;

	// Paused or not
	private static bool paused = false;

	// Volume levels

	private static float musicVolume = 1f;
	/// <summary>
	/// LoadVolume defaults each of the three to 1 when its key is missing.
	/// </summary>
	private static float voiceVolume = 1f;
	private static float sfxVolume = 1f;

	// Input state for enabling/disabling gamepads
	public static InputState inputState = null;

	// Score
	private static int playerScore = 0;
	/// <summary>
	/// LoadHighScores rebuilds it with exactly HIGH_SCORES_TOTAL entries, but AddNewHighScore
	/// appends without removing, so the list in memory can grow past ten while only the first ten
	/// are saved.
	/// </summary>
	private static List<HighScore> highScores = new List<HighScore>();  // 10 high scores
	/// <summary>
	/// Stays -1 until AddNewHighScore sets it to the new entry's position in the sorted list.
	/// </summary>
	public static int mostRecentHighScore = -1;  // This is the index of the most recently added score
	/// <summary>
	/// Persisted under HighestScore and raised only inside the IsNewHighScore getter.
	/// </summary>
	private static int highestScore = 0;  // Used to pop open the Michael easter egg

	// Accessibility settings
	private static bool bShaders = true;
	private static bool bDyslexic = false;
	private static bool bSubtitles = false;

	public static bool resetCheevos = false;
	
	private static int totalMatches = 0;
	private static int totalArcadeWins = 0;

	// Whether Load() has already run
	private static bool loaded = false;
	
	/// <summary>
	/// Guarded by loaded, so repeated calls do nothing. Order matters: LoadFullscreenPrefs runs
	/// before LoadResolution, which passes the loaded Fullscreen value to Screen.SetResolution.
	/// </summary>
	public static void Load()
	{
		if (!loaded)
		{
			BattleFunctions.LoadInsults();

			Subtitle.LoadContent();

			LoadHighScores();

			LoadProfileUnlock();

			LoadFullscreenPrefs();
			LoadDifficultyPrefs();
			LoadVersusBeatsPrefs();
			LoadInputLatency();

			LoadStagUnlock();

			LoadTutorial();

			LoadVolume();

			LoadResolution();
			LoadAccessibilityPrefs();

			// Pre-load the sprite assets for the battle select and gallery while the loading screen is up
			Fighter.LoadContent();
			SmallPortrait.LoadContent();
			GalleryManager.LoadContent();

			// Set only after every loader returns, so if one throws, loaded stays false and the
			// next call starts over.
			loaded = true;
		}
	}

	// Default high score table
	private static string[] defaultHighScoreInitials =
		{
		"EBH", "BUN", "LUV",
		"TAT", "ION", "BUK",
		"SRA", "FUM", "DIE",
		"SER"
		};

	/// <summary>
	/// The four default arrays are parallel, with index i of each describing one entry. Each needs
	/// at least HIGH_SCORES_TOTAL items because LoadHighScores and ResetHighScores index them up to
	/// 9.
	/// </summary>
	private static int[] defaultHighScoreScores =
	{
		1583, 1434, 1412,
		1342, 1305, 1237,
		1200, 1059, 963,
		420
	};
	
	/// <summary>
	/// Kept as ints so they can go straight into PlayerPrefs.SetInt and be cast back to
	/// Fighter.FighterType on load.
	/// </summary>
	private static int[] defaultHighScoreFighters =
	{
		(int)Fighter.FighterType.TATSUFUMI, (int)Fighter.FighterType.BUNNY, (int)Fighter.FighterType.DTRICK,
		(int)Fighter.FighterType.TATSUFUMI, (int)Fighter.FighterType.SERGHEI, (int)Fighter.FighterType.STAG,
		(int)Fighter.FighterType.FULANA, (int)Fighter.FighterType.TATSUFUMI, (int)Fighter.FighterType.DTRICK,
		(int)Fighter.FighterType.SERGHEI
	};
	
	/// <summary>
	/// 1 marks an entry in the alternate costume, and LoadHighScores treats any nonzero saved value
	/// as true.
	/// </summary>
	private static int[] defaultHighScoreAlt =
	{
		0, 0, 0,
		0, 1, 0,
		0, 0, 1,
		0
	};
	
	// Result Colour Bank
	// I could have made these private but whatever
	public static readonly Color P1_DARK_COLOR = new Color(0x11 / 255f, 0x66 / 255f, 0x88 / 255f);  // Blue
	public static readonly Color P1_MEDIUM_COLOR = new Color(0x11 / 255f, 0x88 / 255f, 0x88 / 255f);  // Bright Blue
	public static readonly Color P1_LIGHT_COLOR = new Color(0x44 / 255f, 0xbb / 255f, 0xbb / 255f);  // Pale Blue

	public static readonly Color P2_DARK_COLOR = new Color(0xbb / 255f, 0x33 / 255f, 0x33 / 255f);  // Red
	public static readonly Color P2_MEDIUM_COLOR = new Color(0x88 / 255f, 0x22 / 255f, 0x22 / 255f);  // Crimson
	public static readonly Color P2_LIGHT_COLOR = new Color(0xcc / 255f, 0x44 / 255f, 0x44 / 255f);  // Pink-Red

	// Static event for unlocking Stag as a character
	public static event System.Action<bool> onStagUnlock;


	// Story mode opponents per player one fighter, indexed by fighter type
	public static readonly int[,] MATCH_ORDER =
	{
		{Fighter.TATSU, Fighter.D_TRICK, Fighter.FULANA, Fighter.SERGHEI, Fighter.STAG},  // Bunny
		{Fighter.SERGHEI, Fighter.BUNNY, Fighter.D_TRICK, Fighter.TATSU, Fighter.STAG},  // Fulana
		{Fighter.TATSU, Fighter.BUNNY, Fighter.FULANA, Fighter.D_TRICK, Fighter.STAG},  // Serghei
		{Fighter.D_TRICK, Fighter.BUNNY, Fighter.FULANA, Fighter.SERGHEI, Fighter.STAG},  // Fumi
		{Fighter.BUNNY, Fighter.FULANA, Fighter.SERGHEI, Fighter.D_TRICK, Fighter.STAG},  // Dietrich
		{Fighter.FULANA, Fighter.SERGHEI, Fighter.D_TRICK, Fighter.BUNNY, Fighter.TATSU}   // Stag
	};

	/// <summary>
	/// Going through the Tutorial and UnlockedStag setters saves those two keys at once. The other
	/// flags reach storage through SaveProfileUnlock, and ResetHighScores then restores the default
	/// table. highestScore and the display, audio and difficulty settings are left as they are.
	/// </summary>
	public static void ClearPlayerData()
	{
		Tutorial = false;

		UnlockedStag = false;

		bFumi = false;
		bBunny = false;
		bDietrich = false;
		bFulana = false;
		bSerghei = false;
		bStag = false;

		bAltFumi = false;
		bAltBunny = false;
		bAltDietrich = false;
		bAltFulana = false;
		bAltSerghei = false;
		bAltStag = false;

		bLoseFinal = false;
		bFFSMichael = false;
		bFoundAlt = false;
		bGoku = false;

		SaveProfileUnlock();

		ResetHighScores();
	}

	/// <summary>
	/// Missing keys fall back to 640x480. Fullscreen must already hold its saved value, which Load
	/// ensures by calling LoadFullscreenPrefs first.
	/// </summary>
	public static void LoadResolution()
	{
		resX = PlayerPrefs.GetInt("X", 640);
		resY = PlayerPrefs.GetInt("Y", 480);
		Screen.SetResolution(resX, resY, Fullscreen);
	}

	/// <summary>
	/// Applies the size at once with the current fullscreen mode, then saves it under the same X
	/// and Y keys that LoadResolution reads.
	/// </summary>
	public static void SetResolution(int width, int height)
	{
		resX = width;
		resY = height;
		Screen.SetResolution(resX, resY, Fullscreen);

		PlayerPrefs.SetInt("X", resX);
		PlayerPrefs.SetInt("Y", resY);
		PlayerPrefs.Save();
	}

	public static int ResX
	{
		get { return resX; }
	}

	public static int ResY
	{
		get { return resY; }
	}
	
	/// <summary>
	/// Passing the parsed value back through the Fullscreen setter applies it to Screen.fullScreen.
	/// If the stored string fails to parse, TryParse leaves bFullscreen false and the screen is not
	/// touched.
	/// </summary>
	private static void LoadFullscreenPrefs()
	{
		if (bool.TryParse(PlayerPrefs.GetString("Fullscreen", "false"), out bFullscreen))
		{
			Fullscreen = bFullscreen;
		}
	}

	public static bool Fullscreen
	{
		get { return bFullscreen; }
		// Every assignment writes and saves the preference, even when the value is unchanged.
		set
		{
			Screen.fullScreen = value;
			
			bFullscreen = value;

			PlayerPrefs.SetString("Fullscreen", bFullscreen.ToString());
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Follows the LoadFullscreenPrefs pattern, and the setter call here only rewrites the key it
	/// was just read from.
	/// </summary>
	private static void LoadTutorial()
	{
		if (bool.TryParse(PlayerPrefs.GetString("Tutorial", "false"), out bTutorial))
		{
			Tutorial = bTutorial;
		}
	}

	public static bool Tutorial
	{
		get { return bTutorial; }
		set
		{
			bTutorial = value;

			PlayerPrefs.SetString("Tutorial", bTutorial.ToString());
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// A missing key or a string that fails to parse leaves its flag false. These keys must match
	/// SaveProfileUnlock one for one, or saved progress stops loading. highestScore is read here
	/// too, though SaveProfileUnlock never writes it; IsNewHighScore saves it separately.
	/// </summary>
	private static void LoadProfileUnlock()
	{
		bool.TryParse(PlayerPrefs.GetString("WinFumi", "false"), out bFumi);
		bool.TryParse(PlayerPrefs.GetString("WinBunny", "false"), out bBunny);
		bool.TryParse(PlayerPrefs.GetString("WinDietrich", "false"), out bDietrich);
		bool.TryParse(PlayerPrefs.GetString("WinFulana", "false"), out bFulana);
		bool.TryParse(PlayerPrefs.GetString("WinSerghei", "false"), out bSerghei);
		bool.TryParse(PlayerPrefs.GetString("WinStag", "false"), out bStag);
		bool.TryParse(PlayerPrefs.GetString("HardWinFumi", "false"), out bAltFumi);
		bool.TryParse(PlayerPrefs.GetString("HardWinBunny", "false"), out bAltBunny);
		bool.TryParse(PlayerPrefs.GetString("HardWinDietrich", "false"), out bAltDietrich);
		bool.TryParse(PlayerPrefs.GetString("HardWinFulana", "false"), out bAltFulana);
		bool.TryParse(PlayerPrefs.GetString("HardWinSerghei", "false"), out bAltSerghei);
		bool.TryParse(PlayerPrefs.GetString("HardWinStag", "false"), out bAltStag);
		bool.TryParse(PlayerPrefs.GetString("BadLose", "false"), out bLoseFinal);
		bool.TryParse(PlayerPrefs.GetString("FFS", "false"), out bFFSMichael);
		bool.TryParse(PlayerPrefs.GetString("FoundAlt", "false"), out bFoundAlt);
		bool.TryParse(PlayerPrefs.GetString("Goku", "false"), out bGoku);
		highestScore = PlayerPrefs.GetInt("HighestScore", 0);
	}

	/// <summary>
	/// bool.ToString writes True or False, and bool.TryParse reads these back case-insensitively.
	/// </summary>
	public static void SaveProfileUnlock()
	{
		PlayerPrefs.SetString("WinFumi", bFumi.ToString());
		PlayerPrefs.SetString("WinBunny", bBunny.ToString());
		PlayerPrefs.SetString("WinDietrich", bDietrich.ToString());
		PlayerPrefs.SetString("WinFulana", bFulana.ToString());
		PlayerPrefs.SetString("WinSerghei", bSerghei.ToString());
		PlayerPrefs.SetString("WinStag", bStag.ToString());
		PlayerPrefs.SetString("HardWinFumi", bAltFumi.ToString());
		PlayerPrefs.SetString("HardWinBunny", bAltBunny.ToString());
		PlayerPrefs.SetString("HardWinDietrich", bAltDietrich.ToString());
		PlayerPrefs.SetString("HardWinFulana", bAltFulana.ToString());
		PlayerPrefs.SetString("HardWinSerghei", bAltSerghei.ToString());
		PlayerPrefs.SetString("HardWinStag", bAltStag.ToString());
		PlayerPrefs.SetString("BadLose", bLoseFinal.ToString());
		PlayerPrefs.SetString("FFS", bFFSMichael.ToString());
		PlayerPrefs.SetString("FoundAlt", bFoundAlt.ToString());
		PlayerPrefs.SetString("Goku", bGoku.ToString());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// TryParse writes bUnlockedStag before the setter runs, so when the saved value is true the
	/// setter sees no change and onStagUnlock is not raised during loading.
	/// </summary>
	private static void LoadStagUnlock()
	{
		if (bool.TryParse(PlayerPrefs.GetString("UnlockedStag", "false"), out bUnlockedStag))
		{
			UnlockedStag = bUnlockedStag;
		}
	}

	public static bool UnlockedStag
	{
		get { return bUnlockedStag; }
		set
		{
			// Fire the event if this is the first Stag match
			if( value == true && bUnlockedStag == false && onStagUnlock != null )
				onStagUnlock( true );
			
			// The event fires only on a change from false to true, and before the new value is
			// stored, so a handler that reads UnlockedStag still sees false.
			bUnlockedStag = value;

			PlayerPrefs.SetString("UnlockedStag", bUnlockedStag.ToString());
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// AnimateShaders defaults to true when its key is missing and the other two default to false.
	/// A value that fails to parse still sets its field to false, since TryParse clears the out
	/// argument, but skips the setter.
	/// </summary>
	private static void LoadAccessibilityPrefs()
	{
		if (bool.TryParse(PlayerPrefs.GetString("AnimateShaders", "true"), out bShaders))
		{
			AnimateShaders = bShaders;
		}

		if (bool.TryParse(PlayerPrefs.GetString("OpenDyslexic", "false"), out bDyslexic))
		{
			OpenDyslexic = bDyslexic;
		}

		if (bool.TryParse(PlayerPrefs.GetString("Subtitles", "false"), out bSubtitles))
		{
			Subtitles = bSubtitles;
		}
	}

	public static bool AnimateShaders
	{
		get { return bShaders; }
		set
		{
			bShaders = value;

			PlayerPrefs.SetString("AnimateShaders", bShaders.ToString());
			PlayerPrefs.Save();
		}
	}

	public static bool OpenDyslexic
	{
		get { return bDyslexic; }
		set
		{
			bDyslexic = value;

			PlayerPrefs.SetString("OpenDyslexic", bDyslexic.ToString());
			PlayerPrefs.Save();
		}
	}

	public static bool Subtitles
	{
		get { return bSubtitles; }
		set
		{
			bSubtitles = value;

			PlayerPrefs.SetString("Subtitles", bSubtitles.ToString());
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// A missing key gives 0, not the field's 0.05 initializer. The value is also handed to
	/// Sound.AudioOffset so audio timing follows it from startup.
	/// </summary>
	private static void LoadInputLatency()
	{
		inputLatency = PlayerPrefs.GetFloat("Latency", 0f);
		Sound.AudioOffset = inputLatency;
	}
	
	/// <summary>
	/// The setter keeps Sound.AudioOffset in step with the stored value before saving it.
	/// </summary>
	public static float Latency
	{
		get { return inputLatency; }
		set
		{
			inputLatency = value;
			Sound.AudioOffset = inputLatency;

			PlayerPrefs.SetFloat("Latency", inputLatency);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Only fills the fields. Unlike Latency, nothing is pushed to an audio system here, so the
	/// values take effect only where the properties are read.
	/// </summary>
	private static void LoadVolume()
	{
		musicVolume = PlayerPrefs.GetFloat("Music", 1f);
		voiceVolume = PlayerPrefs.GetFloat("Voice", 1f);
		sfxVolume = PlayerPrefs.GetFloat("SFX", 1f);
	}

	public static float MusicVolume
	{
		get { return musicVolume; }
		set
		{
			musicVolume = value;

			PlayerPrefs.SetFloat("Music", musicVolume);
			PlayerPrefs.Save();
		}
	}

	public static float VoiceVolume
	{
		get { return voiceVolume; }
		set
		{
			voiceVolume = value;

			PlayerPrefs.SetFloat("Voice", voiceVolume);
			PlayerPrefs.Save();
		}
	}

	public static float SFXVolume
	{
		get { return sfxVolume; }
		set
		{
			sfxVolume = value;

			PlayerPrefs.SetFloat("SFX", sfxVolume);
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Each slot i reads Score, Type, Name and Alt with i appended, falling back to the default
	/// arrays when a key is missing, so a fresh install shows the built-in table. Sorting
	/// afterwards puts the top score at index 0 and the lowest at index 9, which IsNewHighScore
	/// relies on.
	/// </summary>
	public static void LoadHighScores()
	{
		highScores.Clear();
		
		for( int i = 0; i < HIGH_SCORES_TOTAL; i++ )
		{
			int                 score = PlayerPrefs.GetInt("Score" + i, defaultHighScoreScores[i]);
			int               fighter = PlayerPrefs.GetInt("Type" + i, defaultHighScoreFighters[i]);
			string             initials = PlayerPrefs.GetString("Name" + i, defaultHighScoreInitials[i]);
			int               altCostume = PlayerPrefs.GetInt("Alt" + i, defaultHighScoreAlt[i]);
			
			// Any nonzero value counts as the alternate costume.
			bool alt = altCostume != 0 ? true : false;
			
			highScores.Add( new HighScore((Fighter.FighterType)fighter, alt, initials, score) );
		}
		
		// Sort high scores into descending order
		highScores = highScores.OrderByDescending(o => o.score).ToList();
	}
	
	/// <summary>
	/// Reading this has a side effect: whenever playerScore exceeds highestScore, it raises
	/// highestScore, saves it and reports it to SteamStatsAndAchievements. The test compares the
	/// unadjusted score with the tenth entry. Against the default table, 421 beats 420 and returns
	/// true, while 420 ties and returns false.
	/// </summary>
	public static bool IsNewHighScore
	{
		get
		{
			// Save the player's highest score even if they didn't place in the high scores list
			if( playerScore > highestScore )
			{
				highestScore = playerScore;
				PlayerPrefs.SetInt("HighestScore", highestScore);
				PlayerPrefs.Save();
				
				SteamStatsAndAchievements.UpdateScore(highestScore);
			}
			
			// If the player's score beats P10's score then it's a new high score
			if( playerScore > highScores[9].score )
				return true;
			else
				return false;
		}
	}
	
	/// <summary>
	/// Plain storage: the difficulty adjustment is applied only in AddNewHighScore, so this value
	/// is always the unadjusted score.
	/// </summary>
	public static int PlayerScore
	{
		get
		{
			return playerScore;
		}
		set
		{
			playerScore = value;
		}
	}
	
	public static List<HighScore> HighScores
	{
		get { return highScores; }
	}
	
	// Only call this when IsNewHighScore returns true
	public static void AddNewHighScore(string initials)
	{
		// Calculate difficulty modifier penalty
		int adjustedPlayerScore = playerScore;
		
		// Scales by the exact stored difficulty: -0.4 keeps 60 percent, -0.2 keeps 80 percent,
		// 0.15 adds 15 percent and 0.3 triples the score. Any other value, including 0, leaves it
		// unchanged. For example, 1000 on -0.2 becomes 800, and 1000 on 0.3 becomes 3000. These
		// are exact float comparisons, so only values stored as these same literals match.
		if( difficultyModifier == -0.4f )
		{
			adjustedPlayerScore = Mathf.RoundToInt(playerScore * 0.6f);
		}
		else if(difficultyModifier == -0.2f )
		{
			adjustedPlayerScore = Mathf.RoundToInt(playerScore * 0.8f);
		}
		else if(difficultyModifier == 0.15f )
		{
			adjustedPlayerScore = Mathf.RoundToInt(playerScore * 1.15f);
		}
		else if(difficultyModifier == 0.3f )
		{
			adjustedPlayerScore = Mathf.RoundToInt(playerScore * 3);
		}
		
		// Requires PlayerOne to be set, since the entry takes its fighter type and costume from
		// it.
		HighScore newScore = new HighScore( playerOne.Type, playerOne.AltCostume, initials, adjustedPlayerScore );
		highScores.Add( newScore );
		
		// Sort high scores into descending order
		highScores = highScores.OrderByDescending(o => o.score).ToList();
		
		// Matches the entry by reference, so an older entry with the same name and score can't be
		// mistaken for it. OrderByDescending is stable and the new entry was appended last, so it
		// lands below existing entries with an equal score. The index can be 10 or more if the
		// adjusted score missed the top ten.
		mostRecentHighScore = highScores.FindIndex( (HighScore a) => a == newScore );
		
		Debug.Log("Newest score " + playerScore + " at index " + mostRecentHighScore);
		
		// Save the dirty new scores list
		for( int i = 0; i < HIGH_SCORES_TOTAL; i ++ )
		{
			// Only the first HIGH_SCORES_TOTAL entries are written. Anything sorted below tenth
			// place is dropped from storage, though it stays in memory until the next
			// LoadHighScores.
			PlayerPrefs.SetInt("Score" + i, highScores[i].score);
			PlayerPrefs.SetInt("Type" + i, (int)highScores[i].fighter);
			PlayerPrefs.SetString("Name" + i, highScores[i].name);

			bool alt = highScores[i].altCostume;
		
			// Stored as 1 or 0, the integer form that LoadHighScores and defaultHighScoreAlt use.
			if( alt == true )
			{
				PlayerPrefs.SetInt("Alt" + i, 1);
			}
			else
			{
				PlayerPrefs.SetInt("Alt" + i, 0);
			}
		}
		
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Writes the defaults into every slot first, so the following LoadHighScores rebuilds the list
	/// from storage rather than from memory.
	/// </summary>
	private static void ResetHighScores()
	{
		for( int i = 0; i < HIGH_SCORES_TOTAL; i ++ )
		{
			PlayerPrefs.SetInt("Score" + i, defaultHighScoreScores[i]);
			PlayerPrefs.SetInt("Type" + i, defaultHighScoreFighters[i]);
			PlayerPrefs.SetString("Name" + i, defaultHighScoreInitials[i]);
			PlayerPrefs.SetInt("Alt" + i, defaultHighScoreAlt[i]);
		}
		
		PlayerPrefs.Save();
		
		highScores = new List<HighScore>();
		
		LoadHighScores();
	}
	
	public static GameMode Mode
	{
		get
		{
			return gameMode;
		}
		// Switching into story mode always restarts the career at match 1, and other modes leave
		// matchNumber untouched.
		set
		{
			gameMode = value;
			
			if( gameMode == GameMode.STORY_MODE )
				matchNumber = 1;
		}
	}
	
	/// <summary>
	/// A missing key gives 0, which AddNewHighScore treats as no score change.
	/// </summary>
	private static void LoadDifficultyPrefs()
	{
		difficultyModifier = PlayerPrefs.GetFloat("Difficulty", 0);
	}
	
	public static float DifficultyModifier
	{
		get
		{
			return difficultyModifier;
		}
		set
		{
			difficultyModifier = value;
			
			PlayerPrefs.SetFloat("Difficulty", difficultyModifier);
			PlayerPrefs.Save();
		}
	}

	// Loads the instantiated version of PlayerTwo
	public static void SetNextOpponent()
	{
		// Does nothing outside story mode or once matchNumber passes MAXIMUM_MATCHES, leaving
		// playerTwo as it was. Otherwise the MATCH_ORDER row is PlayerOne's FighterType as an int
		// and the column is matchNumber - 1, so match 1 reads column 0 and match 5 reads column 4.
		// PlayerOne must be set.
		if( matchNumber <= MAXIMUM_MATCHES && gameMode == GameMode.STORY_MODE )
		{
			// Each opponent is created facing left, and a table value that matches no case leaves
			// playerTwo unchanged.
			switch( (Fighter.FighterType)MATCH_ORDER[(int)playerOne.Type, matchNumber - 1] )
			{
				case Fighter.FighterType.BUNNY:
				{
					playerTwo = new Bunny(Fighter.Orientation.FACING_LEFT);
					break;
				}
				
				case Fighter.FighterType.FULANA:
				{
					playerTwo = new Fulana(Fighter.Orientation.FACING_LEFT);
					break;
				}
				
				case Fighter.FighterType.SERGHEI:
				{
					playerTwo = new Serghei(Fighter.Orientation.FACING_LEFT);
					break;
				}
				
				case Fighter.FighterType.TATSUFUMI:
				{
					playerTwo = new Tatsufumi(Fighter.Orientation.FACING_LEFT);
					break;
				}
				
				case Fighter.FighterType.DTRICK:
				{
					playerTwo = new DTrick(Fighter.Orientation.FACING_LEFT);
					
					// If a DTrick player meets DTrick at match 4, the opponent takes the alternate
					// costume unless the player already wears it. This gives the mirror match two
					// different costumes.
					if( matchNumber == 4 && playerOne.Type == Fighter.FighterType.DTRICK && playerOne.AltCostume == false )
					{
						playerTwo.AltCostume = true;
					}
					
					break;
				}
				case Fighter.FighterType.STAG:
				{
					playerTwo = new Stag(Fighter.Orientation.FACING_LEFT);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// SetNextOpponent reads this as a 1-based position and ignores values above MAXIMUM_MATCHES.
	/// </summary>
	public static int MatchNumber
	{
		get
		{
			return matchNumber;
		}
		set
		{
			matchNumber = value;
		}
	}
	
	/// <summary>
	/// A missing key falls back to 8, the same as the field's initializer.
	/// </summary>
	public static void LoadVersusBeatsPrefs()
	{
		versusBeats = PlayerPrefs.GetInt("VersusBeats", 8);
	}
	
	public static int VersusBeats
	{
		get
		{
			return versusBeats;
		}
		set
		{
			versusBeats = value;
			
			PlayerPrefs.SetInt("VersusBeats", versusBeats);
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Must be set before SetNextOpponent or AddNewHighScore, because both read its Type and
	/// AddNewHighScore reads its costume.
	/// </summary>
	public static Fighter PlayerOne
	{
		get
		{
			return playerOne;
		}
		set
		{
			playerOne = value;
		}
	}
	
	public static Fighter PlayerTwo
	{
		get
		{
			return playerTwo;
		}
		set
		{
			playerTwo = value;
		}
	}
	
	public static bool PlayerOneLostVersus
	{
		get
		{
			return playerOneLostVersus;
		}
		set
		{
			playerOneLostVersus = value;
		}
	}

	/// <summary>
	/// Session only and never written to PlayerPrefs.
	/// </summary>
	public static bool Paused
	{
		get { return paused; }
		set { paused = value; }
	}

	/// <summary>
	/// The scene loads inside the fade-out callback, so it changes only once the screen is covered.
	/// Then the 0.5 second fade-in runs and calls onComplete, which may be null. This is the only
	/// transition that can keep the current music, and when it stops the music it starts the title
	/// theme.
	/// </summary>
	public static void GoToTitle( System.Action onComplete = null, bool stopMusic = true )
	{
		Fade.FadeOut( 1f, false, () => {
			// Stop playing battle music if entering from the main menu
			if( stopMusic == true )
			{
				Music.StopAllMusic();
				Music.PlayTitleTheme();
			}

			SceneManager.LoadScene("Title");

			Fade.FadeIn( 0.5f, true, onComplete );
		} );
	}

	public static void GoToCharacterSelect( System.Action onComplete = null )
	{
		Fade.FadeOut( 1f, false, () => {
			Music.StopAllMusic();

			SceneManager.LoadScene("CharacterSelect");

			Fade.FadeIn( 0.5f, true, onComplete );
		} );
	}

	public static void GoToBattleIntro( System.Action onComplete = null )
	{
		Fade.FadeOut( 1f, false, () => {
			Music.StopAllMusic();

			SceneManager.LoadScene("BattleIntro");

			Fade.FadeIn( 0.5f, true, onComplete );
		} );
	}

	public static void GoToBattle( System.Action onComplete = null, bool isTutorial = false )
	{
		
		Fade.FadeOut( 1f, false, () => {
			Music.StopAllMusic();

			// Set on every call, so a normal battle after a tutorial clears the flag. It is set
			// before LoadScene, so it already holds this call's value when the scene loads.
			if (isTutorial)
				Battle.tutorial = true;
			else
				Battle.tutorial = false;

			SceneManager.LoadScene("Battle");

			Fade.FadeIn( 0.5f, true, onComplete );
		} );
	}

	public static void GoToCredits( System.Action onComplete = null )
	{
		Fade.FadeOut( 1f, false, () => {
			Music.StopAllMusic();

			SceneManager.LoadScene("Credits");

			Fade.FadeIn( 0.5f, true, onComplete );
		} );
	}

	public static void GoToGallery( System.Action onComplete = null )
	{
		Fade.FadeOut( 1f, false, () => {
			Music.StopAllMusic();

			SceneManager.LoadScene("Gallery");

			Fade.FadeIn( 0.5f, true, onComplete );
		} );
	}

	/// <summary>
	/// Uses the same sequence as the other transitions: fade out, stop music, load the scene, fade
	/// in.
	/// </summary>
	public static void GoToCalibration( System.Action onComplete = null )
	{
		Fade.FadeOut( 1f, false, () => {
			Music.StopAllMusic();

			SceneManager.LoadScene("Calibration");

			Fade.FadeIn( 0.5f, true, onComplete );
		} );
	}

	/// <summary>
	/// The fixed table size used by every high score loop. The default arrays and the highScores[9]
	/// check assume it is 10.
	/// </summary>
	public const int HIGH_SCORES_TOTAL = 10;
	/// <summary>
	/// MIN_LATENCY and MAX_LATENCY give a range of -3 to 3 for values given to Latency.
	/// </summary>
	public const float MIN_LATENCY = -3f;
	public const float MAX_LATENCY = 3f;
}
