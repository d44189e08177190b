/*
 * Drives one fighter in a rhythm insult battle. It slices a sprite sheet into frame cells for each
 * animation, builds FMOD event instances for insults, intros, outros, flubs and defeat lines
 * according to the opponent and game mode, and picks which line, diss word and sprite cell to show
 * at each moment. LoadContent fills the shared static sprite tables and must run before any
 * instance is built, since the constructor hands the loaded sheet to the base class. Initialize
 * then calls LoadAudio and Reset. After that the Play methods choose lines through Randomizer with
 * static usage-count arrays and start them with PlayEvent, while every frame change is routed
 * through a handler that maps animation, frame, facing and costume onto a cached sprite cell.
 */
using UnityEngine;

/// <summary>
/// Camp insult machine and poetic meter adept Dietrich Trick
/// </summary>
public class DTrick : Fighter
{
	/// <summary>
	/// FMOD event path handed to PlayVoice in PlayHurt; the EventRef attribute marks the string as
	/// an FMOD event reference for the FMOD Unity integration.
	/// </summary>
	[FMODUnity.EventRef]
	private static string damageSounds = "event:/Fighters/Dietrich/Damage/DietrichDamage";
	/// <summary>
	/// Static, so the Dietrich bank is loaded once for all instances while this stays true;
	/// LoadAudio sets it right after the first LoadBank call.
	/// </summary>
	public static bool loadedBank = false;

	/// <summary>
	/// GetDissString chooses the row by beat count (row 0 for 4 beats, 1 for 8, 2 for 16, 3 for 1)
	/// and the column by a random pick among DISS_STRING_COUNT. Rows 0 to 2 hold strings padded to
	/// exactly 4, 8 and 16 characters.
	/// </summary>
	private static readonly string[,] DISS_STRINGS = new string[,]
	{
		{ "TARD", "DORK", "FOOL", "LAME", "UGLY", "SLOW", "LARD" },
		{ "SHITHEEL", "BASTARD ", "DICKHOLE", " FATASS ", " PUSSY  ", "DORKWAD ", "LARDASS " },
		{ " GO FUCKYOURSELF", "EAT SHIT AND DIE", "BITCH     PLEASE", " MOTHER  FUCKER ", "CHOKE ON A CHODE", "LIMPDICK WEINER ", "PATHETICSAD SACK" },
		{ "  TARD", "  DORK", "  FOOL", "  LAME", "  UGLY", "SLOW", "DUMB" }
	};

	private FMOD.Studio.EventInstance[] introSounds = new FMOD.Studio.EventInstance[INTRO_SOUND_COUNT];
	private FMOD.Studio.EventInstance introResponseSerghei;
	/// <summary>
	/// Event numbers under Intro/numbered used for the fixed campaign intros; 13 is the reply that
	/// PlayIntroHack plays separately from intros[0].
	/// </summary>
	private const int INTRO_CONVERSATION_SERGEY = 12;
	private const int INTRO_CONVERSATION_RESPONSE_SERGEY = 13;
	private const int INTRO_CONVERSATION_FULANA = 5;
	private const int INTRO_STAG_SOUND = 10;
	private FMOD.Studio.EventInstance[] flubs = new FMOD.Studio.EventInstance[FLUB_SOUND_COUNT];
	/// <summary>
	/// Eight opponent-specific insult events, rebuilt by LoadInsults for each opponent; PlayInsult
	/// indexes this array directly with its pick, so every bound used there has to stay below 8.
	/// </summary>
	private FMOD.Studio.EventInstance[] insultSounds = new FMOD.Studio.EventInstance[8];
	/// <summary>
	/// Twelve events used in place of insultSounds when the opponent is also this fighter type.
	/// </summary>
	private FMOD.Studio.EventInstance[] mirrorSounds = new FMOD.Studio.EventInstance[MIRROR_SOUND_COUNT];
	/// <summary>
	/// Single slot for the intro chosen in LoadAudio and played by PlayIntro.
	/// </summary>
	private FMOD.Studio.EventInstance[] intros = new FMOD.Studio.EventInstance[1];

	/// <summary>
	/// Shared sheets loaded by LoadContent; the constructor passes dtrickSprite to the base, and it
	/// stays null until LoadContent has run.
	/// </summary>
	private static Sprite[] dtrickSprite = null;
	private static Sprite[] dtrickAltSprite = null;

	/// <summary>
	/// Frame cells indexed [cell, animation column], filled by LoadContent and read by
	/// Dietrich_onAnimationFrameChanged; altRectangles uses the same layout for the alternate
	/// costume.
	/// </summary>
	private static Sprite[,] spriteRectangles = null;
	private static Sprite[,] altRectangles = null;

	/// <summary>
	/// Size of one sprite cell, also reported by Dimensions.
	/// </summary>
	private const int CELL_WIDTH = 259;
	private const int CELL_HEIGHT = 150;

	private const int FLUB_SOUND_COUNT = 9;
	private static int[] flubCounts = null;

	/// <summary>
	/// Outro events 0 to 21 are grouped by these starting indices: opponent-specific wins at 0, 3,
	/// 5, 8 and 11, generic wins from 13, the tutorial line at 19 and losses from 20.
	/// </summary>
	private const int OUTRO_SOUND_COUNT = 22;
	private const int OUTRO_BUNNY_SOUND = 0;
	private const int OUTRO_FULANA_SOUND = 3;
	private const int OUTRO_SERGEY_SOUND = 5;
	private const int OUTRO_TATSUFUMI_SOUND = 8;
	private const int OUTRO_STAG_SOUND = 11;
	private const int OUTRO_GENERIC_WIN_SOUND = 13;
	private const int OUTRO_TUTORIAL_SOUND = 19;
	private const int OUTRO_LOSE_SOUND = 20;
	private FMOD.Studio.EventInstance[] outroSounds = new FMOD.Studio.EventInstance[OUTRO_SOUND_COUNT];

	/// <summary>
	/// Each intro table lists event numbers under Intro/numbered that LoadAudio may draw for that
	/// opponent; the matching *_SOUNDS count minus one is passed as the upper bound of the random
	/// index.
	/// </summary>
	private const int INTRO_SOUND_COUNT = 18;
	private const int INTRO_BUNNY_SOUNDS = 2;
	private const int INTRO_FULANA_SOUNDS = 2;
	private const int INTRO_SERGHEI_SOUNDS = 4;
	private const int INTRO_FUMI_SOUNDS = 3;
	private const int INTRO_STAG_SOUNDS = 4;
	private const int INTRO_GENERAL_SOUNDS = 2;
	private static int[] introBunny = new int[] { 0, 1, 2, 17 };
	private static int[] introFulana = new int[] { 5, 6, 17 };
	private static int[] introSerghei = new int[] { 7, 8, 12, 13, 16};
	private static int[] introFumi = new int[] { 3, 4, 16 };
	private static int[] introGeneral = new int[] { 14, 15 };
	private static int[] introStag = new int[] { 9, 10, 11, 16 };

	/// <summary>
	/// Zeroed by Reset along with the flub and diss counts.
	/// </summary>
	private const int OTHER_SOUND_COUNT = 6;
	private const int OTHER_HURT_SOUND = 0;
	private const int OTHER_PFFT_SOUND = 3;
	private static int[] otherCounts = null;

	/// <summary>
	/// Static, so every instance of this type shares the same column usage counts; GetDissString
	/// increments the picked column.
	/// </summary>
	private const int DISS_STRING_COUNT = 7;
	private static int[] dissStringCounts = new int[DISS_STRING_COUNT];

	private const int DAMAGE_SOUND_COUNT = 5;
	private static int[] damageCounts = null;

	private const int MIRROR_SOUND_COUNT = 12;

	/// <summary>
	/// Recreated as eight zeros on each LoadInsults and incremented by PlayInsult after a
	/// non-mirror line plays.
	/// </summary>
	private static int[] insultCounts = null;

	/// <summary>
	/// Requires LoadContent to have run first. The 40-unit shift is applied to the position the
	/// base constructor leaves, moving left when facing right and right when facing left; Reset
	/// repeats the same shift after base.Reset. Subscribing the frame handler here routes every
	/// frame change through the cell lookup below.
	/// </summary>
	public DTrick(Orientation initialOrientation)
		: base(FighterType.DTRICK, dtrickSprite, initialOrientation)
	{
		cellWidth = CELL_WIDTH;
		cellHeight = CELL_HEIGHT;

		if (orientation == Orientation.FACING_RIGHT)
		{
			position.x -= 40;
		}
		else
		{
			position.x += 40;
		}

		onAnimationFrameChanged += Dietrich_onAnimationFrameChanged;
		attackMod = 1.2f;
		retortMod = 1.2f;
		defenseMod = 1.1f;
	}

	/// <summary>
	/// Loads both costume sheets and copies frames into the [cell, column] tables. Sheet indices
	/// run 0-13 diss, 14-15 hurt, 16-29 idle, 30-37 win and 38-49 lose, so both sheets need at
	/// least 50 sprites in that order. The diss counts are zeroed here as well.
	/// </summary>
	public static void LoadContent()
	{
		dissStringCounts = new int[DISS_STRING_COUNT];

		dtrickSprite = Resources.LoadAll<Sprite>("Fighters/Dtrick");
		dtrickAltSprite = Resources.LoadAll<Sprite>("Fighters/Dtrick Alt");

		// The second index is the animation column and must match (int)AnimationType for that
		// animation: 1 diss, 2 hurt, 3 idle, 4 win, 5 lose. In each column, cells 0 to 6 hold
		// right-facing frames and cells from 7 hold left-facing ones.
		spriteRectangles = new Sprite[15, 6];
		altRectangles = new Sprite[15, 6];

		// Diss animation
		for (int i = 0; i < 14; ++i)
		{
			spriteRectangles[i, 1] = dtrickSprite[i];
			altRectangles[i, 1] = dtrickAltSprite[i];
		}

		// Hurt animation
		for (int i = 14; i < 16; ++i)
		{
			int index = i - 14;
			// Hurt frames go into cells 0 and 7 (1 + 6), one for each facing.
			if (index > 0)
			{
				index += 6;
			}
			spriteRectangles[index, 2] = dtrickSprite[i];
			altRectangles[index, 2] = dtrickAltSprite[i];
		}

		// Idle animation
		for (int i = 16; i < 30; ++i)
		{
			// Idle sheet frames 16 to 29 fill cells 0 to 13 in order, seven for each facing;
			// GetHackFrame later folds the 23-frame idle animation onto these cells.
			int index = i - 16;
			spriteRectangles[index, 3] = dtrickSprite[i];
			altRectangles[index, 3] = dtrickAltSprite[i];
		}

		// Win animation
		for (int i = 30; i < 38; ++i)
		{
			int index = i - 30;
			// Win frames 0 to 3 stay in place and frames 4 to 7 move to cells 7 to 10 (4 + 3 =
			// 7).
			if (index > 3)
			{
				index += 3;
			}
			spriteRectangles[index, 4] = dtrickSprite[i];
			altRectangles[index, 4] = dtrickAltSprite[i];
		}

		// Lose animation
		for (int i = 38; i < 50; ++i)
		{
			// Lose frames 0 to 5 stay in cells 0 to 5, and frames 6 to 11 shift up one cell to 7
			// to 12. For example, sheet index 44 gives index 6, which becomes cell 7, the first
			// left-facing lose frame.
			int index = i - 38;
			if (index > 5)
			{
				index += 1;
			}
			spriteRectangles[index, 5] = dtrickSprite[i];
			altRectangles[index, 5] = dtrickAltSprite[i];
		}
	}

	/// <summary>
	/// Releases the previous insult instances, then takes as the opponent whichever player is not
	/// this one. It loads that opponent's eight insult events, or the twelve mirror events when
	/// both players are this fighter type. Mirror events are added to events inside their own case,
	/// while insultSounds is added after the switch only for other opponents.
	/// </summary>
	public override void LoadInsults()
	{
		foreach (FMOD.Studio.EventInstance e in insultSounds)
		{
			if (e != null)
			{
				e.release();
			}
		}

		insultCounts = new int[8];
		insultSounds = new FMOD.Studio.EventInstance[8];

		Fighter opponent = GameState.PlayerTwo;
		if (GameState.PlayerTwo == this)
		{
			opponent = GameState.PlayerOne;
		}

		switch (opponent.Type)
		{
			case FighterType.DTRICK:
				// mirrorCounts is a static on Fighter, so each mirror-match load starts the shared
				// counts from zero for both fighters.
				Fighter.mirrorCounts = new int[MIRROR_SOUND_COUNT];
				foreach (FMOD.Studio.EventInstance e in mirrorSounds)
				{
					if (e != null)
					{
						e.release();
					}
				}
				for (int i = 0; i < MIRROR_SOUND_COUNT; i++)
				{
					// Mirror events are numbered 0 to 11 under Battle/Dietrich, and PlayInsult
					// uses that same number as its index.
					mirrorSounds[i] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Dietrich/Battle/Dietrich/" + i.ToString());
					mirrorSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
				}
				events.Add(mirrorSounds);
				break;

			case FighterType.BUNNY:
				for (int i = 0; i < 8; i++) {
					// The opponent folders differ only in name; each supplies events 0 to 7, which
					// PlayInsult's pick indexes directly.
					insultSounds[i] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Dietrich/Battle/Bunny/" + i.ToString ());
					insultSounds[i].setCallback (quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
				}
				break;

			case FighterType.TATSUFUMI:
				for (int i = 0; i < 8; i++)
                {
                    insultSounds[i] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Dietrich/Battle/Fumi/" + i.ToString());
                    insultSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
				}
				break;

			case FighterType.SERGHEI:
				for (int i = 0; i < 8; i++)
                {
                    insultSounds[i] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Dietrich/Battle/Serghei/" + i.ToString());
                    insultSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
				}
				break;

			case FighterType.STAG:
                for (int i = 0; i < 8; i++)
                {
                    insultSounds[i] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Dietrich/Battle/Stag/" + i.ToString());
                    insultSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
				}
				break;

			case FighterType.FULANA:
                for (int i = 0; i < 8; i++)
                {
                    insultSounds[i] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Dietrich/Battle/Fulana/" + i.ToString());
                    insultSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
				}
				break;
		}

		if (opponent.Type != FighterType.DTRICK)
		{
			events.Add(insultSounds);
		}
	}

	/// <summary>
	/// Three gates apply. The bank loads once while loadedBank stays true, insults reload on every
	/// call so a new opponent gets its own lines, and everything else loads once per instance
	/// through audioLoaded. The opponent is found the same way as in LoadInsults.
	/// </summary>
	public override void LoadAudio()
	{
		base.LoadAudio();

		if (!loadedBank)
		{
			FMODUnity.RuntimeManager.LoadBank("Dietrich", false);
			loadedBank = true;
		}

		LoadInsults();

		if (!audioLoaded)
		{
			intros = new FMOD.Studio.EventInstance[1];
			Fighter opponent = GameState.PlayerTwo;
			if (GameState.PlayerTwo == this)
			{
				opponent = GameState.PlayerOne;
			}

			// Campaign matches against Serghei, Fulana or Stag always use a fixed intro; the
			// Serghei one also prepares the reply event that PlayIntroHack plays.
			if (GameState.Mode == GameMode.STORY_MODE && opponent.Type == FighterType.SERGHEI)
			{
				intros[0] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Dietrich/Intro/numbered/" + INTRO_CONVERSATION_SERGEY.ToString());
				introResponseSerghei = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Dietrich/Intro/numbered/" + INTRO_CONVERSATION_RESPONSE_SERGEY.ToString());
				introResponseSerghei.setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
			}
			else if (GameState.Mode == GameMode.STORY_MODE && opponent.Type == FighterType.FULANA)
			{
				intros[0] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Dietrich/Intro/numbered/" + INTRO_CONVERSATION_FULANA.ToString());
			}
			else if (GameState.Mode == GameMode.STORY_MODE && opponent.Type == FighterType.STAG)
			{
				intros[0] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Dietrich/Intro/numbered/" + INTRO_STAG_SOUND.ToString());
			}
			else if (Randomizer.RandomInt(0, 3) != 0 && opponent.Type != FighterType.DTRICK)
			{
				switch (opponent.Type)
				{
					case FighterType.TATSUFUMI:
						// Bounds 0 and 2 index introFumi, whose entries are event numbers 3, 4 and
						// 16.
						int tatsufumiIntro = introFumi[Randomizer.RandomInt(0, INTRO_FUMI_SOUNDS - 1)];
						intros[0] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Dietrich/Intro/numbered/" + tatsufumiIntro.ToString());
						break;

					case FighterType.FULANA:
						// Outside the campaign, the Fulana intro is always event 6.
						intros[0] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Dietrich/Intro/numbered/6");
						break;

					case FighterType.SERGHEI:
						// Bounds 0 and 1 reach only introSerghei's first two entries, 7 and 8,
						// never the conversation events 12 and 13.
						int sergheiIntro = introSerghei[Randomizer.RandomInt(0, 1)];
						intros[0] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Dietrich/Intro/numbered/" + sergheiIntro.ToString());
						break;

					case FighterType.STAG:
						int stagIntro = introStag[Randomizer.RandomInt(0, INTRO_STAG_SOUNDS - 1)];
						Debug.Log("Dietrich intro vs Stag: " + stagIntro);
						intros[0] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Dietrich/Intro/numbered/" + stagIntro.ToString());
						break;

					case FighterType.BUNNY:
						int bunnyIntro = introBunny[Randomizer.RandomInt(0, INTRO_BUNNY_SOUNDS-1)];
						intros[0] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Dietrich/Intro/numbered/" + bunnyIntro.ToString());
						Debug.Log("Dietrich intro vs Bunny " + bunnyIntro);
						break;
				}
			}
			else
			{
				int general = Randomizer.RandomInt(0, INTRO_GENERAL_SOUNDS-1);
				if (opponent.Type == FighterType.DTRICK)
				{
					if (general == mirrorIntro) //if we would pick the same as the last mirror match, 
					{
						while (general == mirrorIntro) //pick a different intro.  We can only have 2 right now and it's a general one, so just take the other.
						{
							general = Randomizer.RandomInt(0, INTRO_GENERAL_SOUNDS - 1);
						}
						mirrorIntro = general;
					}
					else //otherwise, store the value we picked for the next mirror match.
					{
						mirrorIntro = general;
					}
				}
				// general indexes introGeneral, giving event 14 or 15.
				intros[0] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Dietrich/Intro/numbered/" + introGeneral[general].ToString());
			}

			// The chosen intro gets the same timeline-marker callback as the other voice events,
			// and events.Add registers the one-slot array with the base class.
			intros[0].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
			events.Add(intros);

			// All 22 outro events are created up front, so PlayWinOutro and PlayLoseOutro only
			// index this array.
			for (int i = 0; i < OUTRO_SOUND_COUNT; i++)
			{
				outroSounds[i] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Dietrich/Outro/" + i.ToString());
				outroSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
			}
			events.Add(outroSounds);

			defeatSound = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Dietrich/Damage/DefeatDamage");
			defeatSound.setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);

			flubs = new FMOD.Studio.EventInstance[FLUB_SOUND_COUNT];
			for (int i = 0; i < FLUB_SOUND_COUNT; i++)
			{
				flubs[i] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Dietrich/Flub/" + i.ToString());
				flubs[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
			}
			events.Add(flubs);

			// Set last; later calls skip everything in this block and still run the bank check and
			// LoadInsults.
			audioLoaded = true;
		}
	}

	/// <summary>
	/// introResponseSerghei is never placed in events, so it is stopped, released and nulled here.
	/// The null check makes repeated calls skip it before the base cleanup runs.
	/// </summary>
	public override void ReleaseContent ()
	{
		if (introResponseSerghei != null)
        {
            introResponseSerghei.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
			introResponseSerghei.release();
			introResponseSerghei = null;
        }

        base.ReleaseContent();
	}

	/// <summary>
	/// Audio is built and the counts and position reset before base.Initialize runs.
	/// </summary>
	public override void Initialize()
    {
        LoadAudio();
        Reset();

        base.Initialize();
    }

    public override void ShutDown()
    {
        base.ShutDown();
    }

	/// <summary>
	/// Folds the 23-frame idle animation onto the seven idle cells per facing. Frames 0 to 17
	/// alternate between cells 0 and 1, and frames 18 to 22 map to cells 2 to 6. For example, frame
	/// 5 gives 1 and frame 20 gives 4.
	/// </summary>
	private int GetHackFrame() {
		if (AnimationFrame < 18) {
			return AnimationFrame % 2;
		}
		return AnimationFrame - 18 + 2;
	}

    /// <summary>
    /// Zeroes the static diss, flub and other counts, which every instance of this type shares, and
    /// reapplies the 40-unit offset after base.Reset in the same direction as the constructor.
    /// </summary>
    public override void Reset()
    {
        dissStringCounts = new int[DISS_STRING_COUNT];
        flubCounts = new int[FLUB_SOUND_COUNT];
        otherCounts = new int[OTHER_SOUND_COUNT];

		base.Reset();

		if (orientation == Orientation.FACING_RIGHT)
		{
			position.x -= 40;
		}
		else
		{
			position.x += 40;
		}
	}

    /// <summary>
    /// Sets the frame count and per-frame durations for the new animation, then restarts at frame 0
    /// with the timer loaded from frame 0's length. An animation type with no case keeps the
    /// previous count and lengths. Diss lasts 0.12+0.12+1.2+3×0.08+2 = 3.68 s, with holds on frames
    /// 2 and 6.
    /// </summary>
    public override void ChangeAnimation(AnimationType newAnimation, LoopType loop)
    {
        // CAUTION: Code Repetition
        switch (newAnimation)
        {
            case AnimationType.DISS:
                animationFrameCount = 7;
                frameLength = new float[animationFrameCount];

                frameLength[0] = 0.12f;
                frameLength[1] = 0.12f;
                frameLength[2] = 1.2f;
                frameLength[3] = 0.08f;
                frameLength[4] = 0.08f;
                frameLength[5] = 0.08f;
                frameLength[6] = 2f;
                break;
            case AnimationType.HURT:
                animationFrameCount = 1;
                frameLength = new float[animationFrameCount];

                for (int i = 0; i < animationFrameCount; i++)
                {
                    frameLength[i] = 0.8f;
                }
                break;
            case AnimationType.IDLE:
                // With the holds below, one idle cycle takes 4×1.6 + 4×0.14 + 15×0.18 = 9.66 s.
                animationFrameCount = 23;
                frameLength = new float[animationFrameCount];

                for (int i = 0; i < animationFrameCount; ++i)
                {
                    frameLength[i] = 0.18f;
                }

                // The idle hold frames 0, 6, 12 and 18 last 1.6 s, and frames 19 to 22 last
                // 0.14 s.
                frameLength[0] = 1.6f;
                frameLength[6] = 1.6f;
                frameLength[12] = 1.6f;
                frameLength[18] = 1.6f;
                frameLength[19] = 0.14f;
                frameLength[20] = 0.14f;
                frameLength[21] = 0.14f;
                frameLength[22] = 0.14f;
                break;
            case AnimationType.LOSE:
                // Lose lasts 3.0 s in total, most of it the 2 s hold on frame 4; its six frames
                // use cells 0 to 5 and 7 to 12 set up in LoadContent.
                animationFrameCount = 6;
                frameLength = new float[animationFrameCount];

                frameLength[0] = 0.6f;
                frameLength[1] = 0.1f;
                frameLength[2] = 0.1f;
                frameLength[3] = 0.1f;
				frameLength[4] = 2f;
                frameLength[5] = 0.1f;
                break;
            case AnimationType.WALK:
                animationFrameCount = 7;
                frameLength = new float[animationFrameCount];

                for (int i = 0; i < animationFrameCount; ++i)
                {
                    frameLength[i] = 0.1f;
                }
                break;
            case AnimationType.WIN:
                // Win's four frames use cells 0 to 3 and 7 to 10.
                animationFrameCount = 4;
                frameLength = new float[animationFrameCount];

                for (int i = 0; i < animationFrameCount; ++i)
                {
                    frameLength[i] = 0.2f;
                }
                break;
        }

        animation = newAnimation;
        AnimationFrame = 0;
        frameTimer = frameLength[animationFrame];
        loopAnimation = loop;
    }

    /// <summary>
    /// Plays whatever LoadAudio put in intros[0]; the opponent argument plays no part in the
    /// choice.
    /// </summary>
    public override void PlayIntro(Fighter opponent)
    {
		PlayEvent(intros[0]);

        ChangeAnimation(AnimationType.DISS, LoopType.HOLD);
    }

	/// <summary>
	/// Plays the Serghei reply, which LoadAudio creates only for a campaign match against Serghei.
	/// </summary>
	public void PlayIntroHack()
	{
		Debug.Log("Dietrich - \"I'm no comrade of yours!\" intro hack.");
		ChangeAnimation(AnimationType.DISS, LoopType.HOLD);
		PlayEvent(introResponseSerghei);

	}

    public override void PlayInsult(Fighter opponent, bool isRetort)
    {
		int insult;
		
		if (opponent.Type == FighterType.BUNNY && !isRetort)
        {
            insult = Randomizer.RandomInt(0, 5, insultCounts);
        }
        else if (opponent.Type == FighterType.FULANA && !isRetort)
        {
            insult = Randomizer.RandomInt(0, 5, insultCounts);
        }
        else if (opponent.Type == FighterType.STAG && !isRetort)
        {
            insult = Randomizer.RandomInt(0, 6, insultCounts);
        }
        else if (opponent.Type == FighterType.DTRICK && !isRetort)
        {
            try  
            {  
                insult = Randomizer.RandomInt(0, 9, mirrorCounts);  
            }  
            catch (System.Exception e)  
            { 
                Debug.Log("Dietrich - Got exception when attempting to select mirror match line on non-retort round with loaded dice logic.");
                Debug.Log("Dietrich: " + e.Message.ToString());
                Debug.Log("Dietrich - Set selection to 2 to keep the game from crashing.");
                insult = 2;
            }
        }
        else
        {
            insult = Randomizer.RandomInt(0, 7, insultCounts);
        }

        switch (opponent.Type)
        {
            //Mirror matches
            case FighterType.DTRICK:
                try
                {
                    if ((orientation == Orientation.FACING_LEFT) && (GameState.Mode == GameMode.STORY_MODE) && (GameState.MatchNumber == 4)) //if it's a mirror boss pattern
                    {
						insult = Randomizer.RandomInt(0, 7, mirrorCounts);
                    }
                    else
                    {
						insult = Randomizer.RandomInt(0, MIRROR_SOUND_COUNT - 1, mirrorCounts);
                    }
                }
                catch(System.Exception e)
                {
                    Debug.Log("Dietrich - Got exception when attempting to select mirror match line on retort round with loaded dice logic.");
                    Debug.Log(e.Message.ToString());
                    Debug.Log("Dietrich - Set selection to 2 to keep the game from crashing.");
                    insult = 2;
                }

				PlayEvent(mirrorSounds [insult]);
                try
                {
                    // Counting after playing lets the next roll see this use; a failed increment
                    // is only logged.
                    mirrorCounts[insult]++;
                }
                catch (System.Exception e)
                {
                    Debug.Log("Dietrich - Got exception: \"" + e.Message + "\" when trying to update insult usage counts.");
                }
                // One is subtracted so the log reports uses before this one.
                Debug.Log("Dietrich - Mirror insult " + insult + " used " + (mirrorCounts[insult]-1) + " times");
                break;

            //Non-mirror matches
            default:
				PlayEvent(insultSounds[insult]);
				
				Debug.Log("Dietrich - Played insult " + insult + " against " + opponent.Type.ToString());
                try
                {
                    insultCounts[insult]++;
                }
                catch (System.Exception e)
                {
                    Debug.Log("Dietrich - Got exception: \"" + e.Message + "\" when trying to update insult usage counts.");
                }
                break;
        }
		
		// The subtitle is keyed by this fighter type, the insult index and the opponent type, so
		// its table has to follow the same numbering as the sound folders.
		new Subtitle(FighterType.DTRICK, LineType.INSULT, insult, opponent.Type);

        ChangeAnimation(AnimationType.DISS, LoopType.HOLD);
    }

    /// <summary>
    /// The animation starts before the sound; the flub is drawn from nine events with bounds 0 and
    /// 8 using flubCounts.
    /// </summary>
    public override void PlayFlub(Fighter opponent, bool isRetort)
    {
        ChangeAnimation(AnimationType.DISS, LoopType.HOLD);

		int flub = Randomizer.RandomInt(0, FLUB_SOUND_COUNT - 1, flubCounts);
        PlayEvent(flubs[flub]);
    }

    /// <summary>
    /// Only hits of 40 or more react. For example, 39 damage leaves the current animation and plays
    /// nothing, while 40 plays the one-frame hurt gesture and the damage voice.
    /// </summary>
    public override void PlayHurt(Fighter opponent, int damage)
    {
        if (damage >= 40)
        {
            ChangeAnimation(AnimationType.HURT, LoopType.GESTURE);
            PlayVoice(damageSounds);
        }
    }

    /// <summary>
    /// The defeat line starts before the base defeat handling.
    /// </summary>
    public override void PlayDefeat()
    {
        PlayEvent(defeatSound);

        base.PlayDefeat();
    }

    /// <summary>
    /// The bounds put Bunny outros at 0 to 2, Fulana at 3 plus 0 or 1, Serghei at 5 plus 0 to 2,
    /// Tatsufumi at 8 plus 0 to 2, Stag at 11 plus 0 or 1, and generic wins at 13 to 18. The win
    /// animation starts after the sound.
    /// </summary>
    public override void PlayWinOutro(Fighter opponent)
    {
        int pick;
        int outro;
        // The opponent check is made with a fresh roll in each branch. Outside campaign mode the
        // opponent lines play only when that branch's roll hits 3, otherwise the generic lines are
        // used.
        if ((GameState.Mode == GameMode.STORY_MODE || Randomizer.RandomInt(0, 3) == 3) && opponent.Type == FighterType.BUNNY)
        {
            pick = Randomizer.RandomInt(OUTRO_BUNNY_SOUND, 2);
            outro = pick;
            PlayEvent(outroSounds[outro]);
        }
        else if ((GameState.Mode == GameMode.STORY_MODE || Randomizer.RandomInt(0, 3) == 3) && opponent.Type == FighterType.FULANA)
        {
            pick = Randomizer.RandomInt(0, 1);
            outro = OUTRO_FULANA_SOUND + pick;
            PlayEvent(outroSounds[outro]);
        }
        else if ((GameState.Mode == GameMode.STORY_MODE || Randomizer.RandomInt(0, 3) == 3) && opponent.Type == FighterType.SERGHEI)
        {
            pick = Randomizer.RandomInt(0, 2);
            outro = OUTRO_SERGEY_SOUND + pick;
            PlayEvent(outroSounds[outro]);
        }
        else if ((GameState.Mode == GameMode.STORY_MODE || Randomizer.RandomInt(0, 3) == 3) && opponent.Type == FighterType.STAG)
        {
            pick = Randomizer.RandomInt(0, 1);
            outro = OUTRO_STAG_SOUND + pick;
            PlayEvent(outroSounds[outro]);
        }
        else if ((GameState.Mode == GameMode.STORY_MODE || Randomizer.RandomInt(0, 3) == 3) && opponent.Type == FighterType.TATSUFUMI)
        {
            pick = Randomizer.RandomInt(0, 2);
            outro = OUTRO_TATSUFUMI_SOUND + pick;
            PlayEvent(outroSounds[outro]);
        }
        else
        {
			pick = Randomizer.RandomInt(OUTRO_GENERIC_WIN_SOUND, OUTRO_SOUND_COUNT - 4);
			outro = pick;
			PlayEvent(outroSounds[outro]);
		}

        ChangeAnimation(AnimationType.WIN, LoopType.HOLD);
    }

    /// <summary>
    /// Loss lines are drawn with bounds 20 and 21, and the lose animation starts before the sound,
    /// the reverse of the win order.
    /// </summary>
    public override void PlayLoseOutro(Fighter opponent)
    {
		int outro = Randomizer.RandomInt (OUTRO_LOSE_SOUND, OUTRO_SOUND_COUNT - 1);

		Debug.Log ("Dietrich - Played outro against " + opponent.Type.ToString () + " (Defeat)");

		ChangeAnimation(AnimationType.LOSE, LoopType.HOLD);

		PlayEvent(outroSounds[outro]);
    }

    /// <summary>
    /// Sets the tutorial flag, then overrides the six-frame count that ChangeAnimation just set, so
    /// the lose animation runs only its first frame while outro 19 plays.
    /// </summary>
    public void PlayTutorialHack()
	{
		GameState.Tutorial = true;
		Debug.Log("Dietrich - Well I hope you all learned something.  (Tutorial \"defeat\" hack)");
		ChangeAnimation(AnimationType.LOSE, LoopType.HOLD);
		animationFrameCount = 1;
		PlayEvent(outroSounds[OUTRO_TUTORIAL_SOUND]);
    }

    /// <summary>
    /// Picks a column with the shared counts and increments it, then chooses the row from
    /// totalBeats; any beat count other than 1, 4, 8 or 16 returns the literal "ERROR". For
    /// example, 8 beats with pick 3 returns row 1, column 3, an 8-character string.
    /// </summary>
    public override string GetDissString(Fighter opponent, int totalBeats)
    {
		int index = Randomizer.RandomInt(0, DISS_STRING_COUNT - 1, dissStringCounts);
        dissStringCounts[index]++;

        switch (totalBeats)
        {
            case 4:
                return DISS_STRINGS[0, index];
            case 8:
                return DISS_STRINGS[1, index];
            case 16:
                return DISS_STRINGS[2, index];
            case 1:
                return DISS_STRINGS[3, index];
            default:
                return "ERROR";
        }
    }

    /// <summary>
    /// The setter swaps the sheet handed to the base, while the frame handler separately reads
    /// AltCostume to choose between altRectangles and spriteRectangles.
    /// </summary>
    public override bool AltCostume
    {
        get
        {
            return altCostume;
        }
        set
        {
            altCostume = value;

            if(altCostume)
            {
                fighterSprite = dtrickAltSprite;
            }
            else
            {
                fighterSprite = dtrickSprite;
            }
        }
    }

	/// <summary>
	/// The Serghei reply lives outside events, so it is stopped here before the base halts the
	/// rest.
	/// </summary>
	public override void HaltCurrentQuote() {
		if (introResponseSerghei != null) {
			introResponseSerghei.stop (FMOD.Studio.STOP_MODE.IMMEDIATE);
		}
		base.HaltCurrentQuote ();
	}

    /// <summary>
    /// Dimensions of Dietrich Trick's sprites
    /// </summary>
    public override Vector2 Dimensions
    {
        get
        {
            return new Vector2(CELL_WIDTH, CELL_HEIGHT);
        }
    }

    /// <summary>
    /// Chooses the table by costume, the column by (int)animation and the cell by frame, adding 7
    /// when facing left; idle frames first pass through GetHackFrame. For example, idle frame 20
    /// facing left gives 4 + 7 = 11, and lose frame 5 facing right reads cell 5 of column 5.
    /// </summary>
    private void Dietrich_onAnimationFrameChanged(int frame)
    {
        if (AltCostume)
        {
            if (orientation == Orientation.FACING_LEFT)
            {
                // Mirrored.
                if (animation == AnimationType.IDLE)
                {
                    CurrentSprite = altRectangles[GetHackFrame() + 7, (int)animation];
                }
                else
                {
                    CurrentSprite = altRectangles[AnimationFrame + 7, (int)animation];
                }
            }
            else
            {
                if (animation == AnimationType.IDLE)
                {
                    CurrentSprite = altRectangles[GetHackFrame(), (int)animation];
                }
                else
                {
                    CurrentSprite = altRectangles[AnimationFrame, (int)animation];
                }
            }
        }
        else
        {
            if (orientation == Orientation.FACING_LEFT)
            {
                // Mirrored.
                if (animation == AnimationType.IDLE)
                {
                    CurrentSprite = spriteRectangles[GetHackFrame() + 7, (int)animation];
                }
                else
                {
                    CurrentSprite = spriteRectangles[AnimationFrame + 7, (int)animation];
                }
            }
            else
            {
                if (animation == AnimationType.IDLE)
                {
                    CurrentSprite = spriteRectangles[GetHackFrame(), (int)animation];
                }
                else
                {
                    CurrentSprite = spriteRectangles[AnimationFrame, (int)animation];
                }
            }
        }
    }
}
