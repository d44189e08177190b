/*
 * Drives the Bunny fighter: loads its sprite sheets into a grid indexed by frame column and
 * animation row, builds FMOD event instances for its voice lines, and picks which line and
 * animation to play at each stage of a bout. LoadContent must run first, since it fills the static
 * sprite arrays that the constructor and the frame handler read, and the victory paths that
 * PlayWinOutro uses. Initialize calls LoadAudio, then Reset clears the usage counters. LoadAudio
 * reloads the opponent-specific insults on every call but builds the flub, intro, defeat, lose and
 * victory events only once. Each Play method chooses an index, often passing a count array to
 * RandomInt and then incrementing it, plays the event and switches animation.
 */
using System;
using UnityEngine;
using FMOD.Studio;
using FMODUnity;

public class Bunny : Fighter
{
  /// <summary>
  /// Dimensions also reports these two values, so a sheet with a different cell size needs them
  /// changed here.
  /// </summary>
  private const int CELL_WIDTH = 116;
  private const int CELL_HEIGHT = 189;
  private const int FLUB_SOUND_COUNT = 10;
  private const int INTRO_SOUND_COUNT = 18;
  private const int INTRO_TATSUFUMI_SOUND = 0;
  private const int INTRO_DTRICK_SOUND = 2;
  private const int INTRO_FULANA_SOUND = 4;
  private const int INTRO_SERGEY_SOUND = 6;
  private const int INTRO_STAG_SOUND = 8;
  private const int INTRO_GENERIC_SOUND = 10;
  private const int DEFEAT_SOUNDS = 3;
  private const int DISS_STRING_COUNT = 7;
  private const int DAMAGE_SOUND_COUNT = 4;
  /// <summary>
  /// Per-instance tally of how often each of the eight opponent insults has played. LoadInsults
  /// replaces it, and PlayInsult passes it to RandomInt and then increments the index that played.
  /// </summary>
  private int[] insultCounts;
  private const int GENERAL_INTRO_COUNT = 9;
  private const int OUTRO_GENERIC_COUNT = 9;
  private const int MIRROR_SOUNDS = 12;

  private EventInstance[] introGeneral = new EventInstance[GENERAL_INTRO_COUNT];
  private EventInstance[] introFulana = new EventInstance[2];
  private EventInstance[] introStag = new EventInstance[2];
  private EventInstance[] introSerghei = new EventInstance[2];
  private EventInstance[] insultSounds = new EventInstance[8];
  private EventInstance[] flubSounds = new EventInstance[FLUB_SOUND_COUNT];
  private EventInstance[] loseSounds = new EventInstance[3];
  private EventInstance[] victory = new EventInstance[OUTRO_GENERIC_COUNT];
  /// <summary>
  /// Holds the single intro event chosen in LoadAudio; PlayIntro plays it and HaltCurrentQuote
  /// stops it.
  /// </summary>
  private EventInstance[] intros = new EventInstance[1];
  /// <summary>
  /// Twelve lines taken from the folders for other opponents, used only when both fighters are
  /// Bunny.
  /// </summary>
  private EventInstance[] mirrorSounds = new EventInstance[MIRROR_SOUNDS];

  /// <summary>
  /// bunnySprite is null until LoadContent runs, so LoadContent must be called before any Bunny is
  /// built.
  /// </summary>
  public Bunny(Orientation initialOrientation) : base(
    FighterType.BUNNY,
    bunnySprite,
    initialOrientation)
  {
    cellWidth = CELL_WIDTH;
    cellHeight = CELL_HEIGHT;
    // Each frame change then picks its sprite cell through Bunny_onAnimationFrameChanged.
    onAnimationFrameChanged += Bunny_onAnimationFrameChanged;
    // A left-facing Bunny in story mode gets an attackMod of 0.9; every other case gets 0.8.
    if (GameState.Mode == GameMode.STORY_MODE
      && initialOrientation == Orientation.FACING_LEFT)
    {
      attackMod = 0.9f;
    }
    else
    {
      attackMod = 0.8f;
    }
  }

  /// <summary>
  /// Fills static data shared by every Bunny: both sprite sheets, the 17-column by 6-row grids
  /// indexed [column, animation row], and the opponent victory paths. In each strip the
  /// right-facing frames start at column 0 and the left-facing frames at column 8, which is the
  /// offset the frame handler adds.
  /// </summary>
  public static void LoadContent()
  {
    dissStringCounts = new int[DISS_STRING_COUNT];
    bunnySprite = Resources.LoadAll<Sprite>("Fighters/Bunny");
    bunnyAltSprite = Resources.LoadAll<Sprite>("Fighters/Bunny Alt");

    spriteRectangles = new Sprite[17, 6];
    altRectangles = new Sprite[17, 6];

    // Row 1: sprites 0-3 go to columns 0-3, and sprites 4-7 are shifted by 4 into columns 8-11.
    // For example, i = 5 gives cell 9.
    for (int i = 0; i < 8; i++)
    {
      int cell = i;
      if (cell > 3)
      {
        cell += 4;
      }
      spriteRectangles[cell, 1] = bunnySprite[i];
      altRectangles[cell, 1] = bunnyAltSprite[i];
    }

    // Row 2 has one frame per facing: sprite 8 goes to column 0 and sprite 9 to column 1 + 7 = 8.
    for (int i = 8; i < 10; i++)
    {
      int cell = i - 8;
      if (cell > 0)
      {
        cell += 7;
      }
      spriteRectangles[cell, 2] = bunnySprite[i];
      altRectangles[cell, 2] = bunnyAltSprite[i];
    }

    // Sixteen sprites fill row 3 in order, columns 0-15, so columns 8-15 hold the left-facing half
    // with no shift.
    for (int i = 10; i < 26; i++)
    {
      int cell = i - 10;
      spriteRectangles[cell, 3] = bunnySprite[i];
      altRectangles[cell, 3] = bunnyAltSprite[i];
    }

    // Row 4: the first five sprites go to columns 0-4, and the next five are shifted by 3 to
    // columns 8-12. For example, i = 31 gives cell 5 + 3 = 8.
    for (int i = 26; i < 36; i++)
    {
      int cell = i - 26;
      if (cell > 4)
      {
        cell += 3;
      }
      spriteRectangles[cell, 4] = bunnySprite[i];
      altRectangles[cell, 4] = bunnyAltSprite[i];
    }

    // Row 5 is laid out like row 2: sprites 36 and 37 go to columns 0 and 8.
    for (int i = 36; i < 38; i++)
    {
      int cell = i - 36;
      if (cell > 0)
      {
        cell += 7;
      }
      spriteRectangles[cell, 5] = bunnySprite[i];
      altRectangles[cell, 5] = bunnyAltSprite[i];
    }

    // Victory over fulana
    victoryFulana[0] = "event:/Fighters/Bunny/Outro/Victory/Fulana/Bunny_Victory_VsFulana_Line1_Take1";
    victoryFulana[1] = "event:/Fighters/Bunny/Outro/Victory/Fulana/Bunny_Victory_VsFulana_Line2_Take2";

    // Victory over buck stag
    victoryStag[0] = "event:/Fighters/Bunny/Outro/Victory/Stag/Bunny_Victory_VsBuckStag_Line1";
    victoryStag[1] = "event:/Fighters/Bunny/Outro/Victory/Stag/Bunny_Victory_VsBuckStag_Line2_Take2";

    // Victory over serghei
    victorySerghei[0] = "event:/Fighters/Bunny/Outro/Victory/Serghei/Bunny_Victory_VsSerghei_Line1_Take2";
    victorySerghei[1] = "event:/Fighters/Bunny/Outro/Victory/Serghei/Bunny_Victory_VsSerghei_Line2_Take1";

    // Victory over dietrich
    victoryDietrich[0] = "event:/Fighters/Bunny/Outro/Victory/General/Bunny_Victory_General_Line6_Take2";
    // These two paths are the same general lines that LoadAudio puts in victory[4] and victory[5].
    victoryDietrich[1] = "event:/Fighters/Bunny/Outro/Victory/General/Bunny_Victory_General_Line7_Take1";
  }

  /// <summary>
  /// Static, so the first Bunny to run LoadAudio loads the FMOD "Bunny" bank and later ones skip
  /// it.
  /// </summary>
  public static bool loadedBank = false;

  /// <summary>
  /// Each row holds seven taunts whose length equals the beat count GetDissString maps to that row:
  /// rows 0, 1 and 2 hold 4, 8 and 16 characters, padded with spaces to fit.
  /// </summary>
  private static readonly string[,] DISS_STRINGS = new string[,]
  {
    {
      "JERK",
      "DICK",
      "UGGO",
      " FAT",
      "DUMB",
      "ICKY",
      "BORE",
    },
    {
      " CREEP  ",
      "BUZZ OFF",
      "  LOSER ",
      "YOUR MOM",
      " WEIRDO ",
      "U SMELL ",
      "NO SKILL",
    },
    {
      "GET LOSTYOU DORK",
      "YOUR ASS IS HUGE",
      "JUMP OFF A CLIFF",
      "EWWW YOU  SMELL ",
      " YOU ARE SO UGLY",
      "U R SO  NOT CUTE",
      "U TYPE  HORRIBLY",
    },
  };

  // Common pieces
  private static Sprite[] bunnySprite = null;
  private static Sprite[] bunnyAltSprite = null;

  private static Sprite[,] spriteRectangles = null;
  private static Sprite[,] altRectangles = null;

  private static int[] damageCounts = null;
  /// <summary>
  /// flubCounts stays null until Reset runs, so PlayFlub depends on Initialize or Reset having been
  /// called first.
  /// </summary>
  private static int[] flubCounts = null;
  private static int[] otherCounts = null;
  /// <summary>
  /// Static, so all Bunny instances share this tally; LoadContent and Reset replace it.
  /// </summary>
  private static int[] dissStringCounts = new int[DISS_STRING_COUNT];

  // On-fight sfx
  [EventRef] private static string victoryFumi =
    "event:/Fighters/Bunny/Outro/Victory/Fumi/Bunny_Victory_General_Line3_Take1";
  [EventRef] private static string[] victoryFulana = new string[2];

  [EventRef] private static string[] victoryStag = new string[2];

  [EventRef] private static string[] victorySerghei = new string[2];

  [EventRef] private static string[] victoryDietrich = new string[2];

  /// <summary>
  /// A path rather than an instance; PlayHurt passes it to PlayVoice.
  /// </summary>
  [EventRef] private static string damageSounds =
    "event:/Fighters/Bunny/Battle/Damage";

  /// <summary>
  /// Maps the current frame and facing to a grid cell, using the animation's enum value as the row.
  /// Facing left reads column f + 8, where f is the frame capped at 8, so frame 3 reads column 11.
  /// Facing right reads column AnimationFrame rather than the frame argument.
  /// </summary>
  void Bunny_onAnimationFrameChanged(int frame)
  {
    int f;
    if (frame > 8)
    {
      f = 8;
    }
    else
    {
      f = frame;
    }

    // Both grids were filled with the same layout, so these indices work for either costume.
    if (AltCostume)
    {
      if (orientation == Orientation.FACING_LEFT)
      {
        CurrentSprite = altRectangles[f + 8, (int)animation];
      }
      else
      {
        CurrentSprite = altRectangles[AnimationFrame, (int)animation];
      }
    }
    else
    {
      if (orientation == Orientation.FACING_LEFT)
      {
        CurrentSprite = spriteRectangles[f + 8, (int)animation];
      }
      else
      {
        CurrentSprite = spriteRectangles[AnimationFrame, (int)animation];
      }
    }
  }

  /// <summary>
  /// Rebuilds the insult events for the current opponent. It first stops and releases the previous
  /// set, so a new opponent does not keep old instances. It then creates eight events from that
  /// opponent's folder, or the twelve mirror events against another Bunny, and registers the new
  /// set with events.
  /// </summary>
  public override void LoadInsults()
  {
    foreach (EventInstance e in insultSounds)
    {
      if (e != null)
      {
        e.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        e.release();
      }
    }

    insultCounts = new int[8];

    insultSounds = new EventInstance[8];

    // The opponent is whichever of PlayerOne and PlayerTwo is not this fighter.
    Fighter currentOpponent = GameState.PlayerTwo;
    if (GameState.PlayerTwo == this)
    {
      currentOpponent = GameState.PlayerOne;
    }

    switch (currentOpponent.Type)
    {
      // Fulana insults
      case FighterType.FULANA:
        for (int i = 0; i < 8; i++)
        {
          // Each event path is the opponent's folder plus the index 0-7. Every voice line in this
          // class registers quoteEvent for TIMELINE_MARKER callbacks.
          insultSounds[i] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Battle/Fulana/" + i);
          insultSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
        }
        break;
      // Serghei insults
      case FighterType.SERGHEI:
        for (int i = 0; i < 8; i++)
        {
          insultSounds[i] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Battle/Serghei/" + i);
          insultSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
        }
        break;

      // Tatsufumi insults
      case FighterType.TATSUFUMI:
        for (int i = 0; i < 8; i++)
        {
          insultSounds[i] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Battle/Fumi/" + i);
          insultSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
        }
        break;

      // Dietrich insults
      case FighterType.DTRICK:
        for (int i = 0; i < 8; i++)
        {
          insultSounds[i] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Battle/Dietrich/" + i);
          insultSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
        }
        break;

      // Buck Stag insults
      case FighterType.STAG:
        for (int i = 0; i < 8; i++)
        {
          insultSounds[i] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Battle/Stag/" + i);
          insultSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
        }
        break;

      // Mirror match insults (prioritize non-Bunny insults)
      case FighterType.BUNNY:
        // The order set below fixes which line each mirrorCounts slot, and each subtitle index,
        // refers to.
        foreach (EventInstance e in mirrorSounds)
        {
          if (e != null)
          {
            e.release();
          }
        }
        mirrorCounts = new int[MIRROR_SOUNDS];
        mirrorSounds = new EventInstance[MIRROR_SOUNDS];

        int mIndex = 0;
        mirrorSounds[mIndex] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Battle/Fumi/0");
        mIndex++;

        mirrorSounds[mIndex] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Battle/Fumi/3");
        mIndex++;

        mirrorSounds[mIndex] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Battle/Fumi/4");
        mIndex++;

        mirrorSounds[mIndex] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Battle/Fumi/5");
        mIndex++;

        mirrorSounds[mIndex] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Battle/Dietrich/4");
        mIndex++;

        mirrorSounds[mIndex] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Battle/Dietrich/5");
        mIndex++;

        mirrorSounds[mIndex] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Battle/Dietrich/7");
        mIndex++;

        mirrorSounds[mIndex] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Battle/Fulana/4");
        mIndex++;

        mirrorSounds[mIndex] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Battle/Serghei/6");
        mIndex++;

        mirrorSounds[mIndex] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Battle/Dietrich/6");
        mIndex++;

        mirrorSounds[mIndex] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Battle/Dietrich/2");
        mIndex++;

        mirrorSounds[mIndex] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Battle/Dietrich/1");
        mIndex++;

        foreach (EventInstance m in mirrorSounds)
        {
          m.setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
        }

        events.Add(mirrorSounds);
        break;
    }

    // In a mirror match only mirrorSounds is registered. The freshly allocated insultSounds is
    // registered only for other opponents.
    if (currentOpponent.Type != FighterType.BUNNY)
    {
      events.Add(insultSounds);
    }
  }

  /// <summary>
  /// Loads the bank once. It reloads the insults on every call, because the opponent may have
  /// changed. The remaining events are built only while audioLoaded is false, so the intro chosen
  /// on the first call stays for later calls.
  /// </summary>
  public override void LoadAudio()
  {
    base.LoadAudio();

    if (!loadedBank)
    {
      Debug.Log("Bunny's bank wasn't loaded");
      RuntimeManager.LoadBank("Bunny", false);
      loadedBank = true;
    }

    LoadInsults();

    if (!audioLoaded)
    {
      // Set up flub sounds
      flubSounds = new EventInstance[FLUB_SOUND_COUNT];
      for (int i = 0; i < FLUB_SOUND_COUNT; i++)
      {
        flubSounds[i] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Flub/" + i);
        flubSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
      }

      events.Add(flubSounds);

      // Set up intro sounds
      intros = new EventInstance[1];
      Fighter currentOpponent = GameState.PlayerTwo;

      if (GameState.PlayerTwo == this)
      {
        currentOpponent = GameState.PlayerOne;
      }

      // In story mode against Dietrich or Tatsufumi, a dedicated intro is always used. Otherwise a
      // random roll chooses between an opponent-specific intro and a general one. A Bunny opponent
      // always takes the general branch.
      if (GameState.Mode == GameMode.STORY_MODE && currentOpponent.Type == FighterType.DTRICK)
      {
        intros[0] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Intro/Dietrich");
      }
      else if (GameState.Mode == GameMode.STORY_MODE && currentOpponent.Type == FighterType.TATSUFUMI)
      {
        intros[0] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Intro/Fumi");
      }
      else if (Randomizer.RandomInt(0, 1) == 0 && currentOpponent.Type != FighterType.BUNNY)
      {
        // generalIndex is used only by the default case, for opponents that have no intro folder
        // of their own.
        int generalIndex = Randomizer.RandomInt(0, 8);

        switch (currentOpponent.Type)
        {
          case FighterType.FULANA:
            intros[0] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Intro/Fulana/" + Randomizer.RandomInt(0, 1));
            break;
          case FighterType.SERGHEI:
            intros[0] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Intro/Serghei/" + Randomizer.RandomInt(0, 1));
            break;
          case FighterType.STAG:
            intros[0] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Intro/Stag/" + Randomizer.RandomInt(0, 1));
            break;
          default:
            intros[0] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Intro/General/" + generalIndex);
            break;
        }
      }
      else
      {
        // In a mirror match, a roll equal to mirrorIntro is rerolled until it differs; any other
        // roll is stored in mirrorIntro. For example, if mirrorIntro is 3 and the roll is 3, rolls
        // repeat until one is not 3; if the roll were 5, mirrorIntro would become 5.
        int index = Randomizer.RandomInt(0, 8);
        if (currentOpponent.Type == FighterType.BUNNY)
        {
          if (index == mirrorIntro)
          {
            while (index == mirrorIntro)
            {
              index = Randomizer.RandomInt(0, 8);
            }
          }
          else
          {
            mirrorIntro = index;
          }
        }

        intros[0] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Intro/General/" + index);
        
        Debug.Log("Bunny loaded general intro " + index);
      }

      intros[0].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);

      events.Add(intros);

      // Defeat sound
      defeatSound = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Battle/DefeatDamage");
      defeatSound.setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);

      // Lose sounds
      loseSounds = new EventInstance[3];
      for (int i = 0; i < 3; i++)
      {
        loseSounds[i] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Outro/Defeat/" + i);
        loseSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
      }

      events.Add(loseSounds);

      // Generic victory sounds
      victory = new EventInstance[OUTRO_GENERIC_COUNT];
      // PlayWinOutro picks among these nine slots by array index, not by the line number in the
      // path.
      victory[0] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Outro/Victory/General/Bunny_Victory_General_Line1_Take1");
      victory[1] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Outro/Victory/General/Bunny_Victory_General_Line2_Take2");
      victory[2] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Outro/Victory/General/Bunny_Victory_General_Line4_Take1");
      victory[3] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Outro/Victory/General/Bunny_Victory_General_Line5");
      victory[4] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Outro/Victory/General/Bunny_Victory_General_Line6_Take2");
      victory[5] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Outro/Victory/General/Bunny_Victory_General_Line7_Take1");
      victory[6] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Outro/Victory/General/Bunny_Victory_General_Line8_Take3");
      victory[7] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Outro/Victory/General/Bunny_Victory_General_Line9_Take2");
      victory[8] = RuntimeManager.CreateInstance("event:/Fighters/Bunny/Outro/Victory/General/Bunny_Victory_General_Line10_Take2");
      foreach (EventInstance v in victory)
      {
        v.setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
      }
      events.Add(victory);

      // Set once every event above exists. Later calls skip this block, and ReleaseContent only
      // releases when this is true.
      audioLoaded = true;
    }
  }

  public override void ReleaseContent()
  {
    // The base release runs only after LoadAudio has built the events.
    if (audioLoaded)
    {
      base.ReleaseContent();
    }
  }

  /// <summary>
  /// Builds audio and the event lists first, then resets the counters, then runs the base
  /// initialization.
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

  public override void Update()
  {
    base.Update();
  }

  public override void Reset()
  {
    // Only the diss-string and flub tallies are cleared here; LoadInsults resets insultCounts.
    dissStringCounts = new int[DISS_STRING_COUNT];
    flubCounts = new int[FLUB_SOUND_COUNT];
    base.Reset();
  }

  /// <summary>
  /// Sets the frame count and per-frame durations for the new animation, then restarts at frame 0
  /// with the timer loaded from that frame's duration. Animation types not listed keep the previous
  /// frameLength and animationFrameCount.
  /// </summary>
  public override void ChangeAnimation(AnimationType newAnimation, LoopType loop)
  {
    switch (newAnimation)
    {
      case AnimationType.DISS:
        animationFrameCount = 4;
        frameLength = new float[animationFrameCount];
        frameLength[0] = .1f;
        frameLength[1] = .1f;
        frameLength[2] = .1f;
        // DISS shows three 0.1 s frames, then the last frame for 1.8 s, 2.1 s in all.
        frameLength[3] = 1.8f;
        break;
      case AnimationType.HURT:
        animationFrameCount = 1;
        frameLength = new float[animationFrameCount];
        for (int i = 0; i < animationFrameCount; i++)
        {
          frameLength[i] = .8f;
        }
        break;
      case AnimationType.IDLE:
        animationFrameCount = 8;
        frameLength = new float[animationFrameCount];
        for (int i = 0; i < animationFrameCount; i++)
        {
          frameLength[i] = .1f;
        }
        break;
      case AnimationType.LOSE:
        animationFrameCount = 1;
        frameLength = new float[animationFrameCount];
        for (int i = 0; i < animationFrameCount; i++)
        {
          frameLength[i] = .5f;
        }
        break;
      case AnimationType.WALK:
        animationFrameCount = 8;
        frameLength = new float[animationFrameCount];
        for (int i = 0; i < animationFrameCount; i++)
        {
          frameLength[i] = .1f;
        }
        break;
      case AnimationType.WIN:
        animationFrameCount = 5;
        frameLength = new float[animationFrameCount];
        for (int i = 0; i < animationFrameCount; i++)
        {
          frameLength[i] = .085f;
        }
        break;
    }

    animation = newAnimation;
    AnimationFrame = 0;
    // Reads the first frame's duration, because AnimationFrame was just set to 0.
    frameTimer = frameLength[animationFrame];
    loopAnimation = loop;
  }

  public override void PlayIntro(Fighter opponent)
  {
    PlayEvent(intros[0]);
    ChangeAnimation(AnimationType.DISS, LoopType.HOLD);
  }

  /// <summary>
  /// Chooses an insult index, remapping it for Dietrich depending on whether the line is a retort.
  /// It plays the matching event from insultSounds, or from mirrorSounds against Bunny, and
  /// increments that index's tally.
  /// </summary>
  public override void PlayInsult(Fighter opponent, bool isRetort)
  {
    int index;

      if (opponent.Type == FighterType.DTRICK)
      {
        index = Randomizer.RandomInt(0, 7, insultCounts);

        // Don't repeat retort sounds
        if (isRetort == false)
        {
          // Remapping keeps the two roles apart. A non-retort never plays 1, 6 or 2, and a retort
          // never plays 0, 7 or 4. For example, a retort that rolls 7 plays 6.
          if (index == 1)
          {
            index = 0;
          }
          else if (index == 6)
          {
            index = 7;
          }
          else if (index == 2)
          {
            index = 4;
          }
        }
        else
        {
          if (index == 0)
          {
            index = 1;
          }
          else if (index == 7)
          {
            index = 6;
          }
          else if (index == 4)
          {
            index = 2;
          }
        }
      }
      else
      {
        // A Serghei non-retort uses an upper bound of 6 instead of 7, and a mirror match draws
        // from mirrorCounts with a bound of 8.
        if (opponent.Type == FighterType.SERGHEI
          && isRetort == false)
        {
          index = Randomizer.RandomInt(0, 6, insultCounts);
        }
        else if (opponent.Type == FighterType.BUNNY)
        {
          index = Randomizer.RandomInt(0, 8, mirrorCounts);
        }
        else
        {
          index = Randomizer.RandomInt(0, 7, insultCounts);
        }
      }

    // The tally is incremented after any remapping, so it counts the line that actually played.
    if (opponent.Type != FighterType.BUNNY)
    {
      PlayEvent(insultSounds[index]);
      insultCounts[index]++;
    }
    else
    {
      PlayEvent(mirrorSounds[index]);
      mirrorCounts[index]++;
    }

    // The subtitle gets the same index, so its numbering follows insultSounds or, in a mirror
    // match, the mirrorSounds order set in LoadInsults.
    new Subtitle(Type,
      LineType.INSULT,
      index,
      opponent.Type);

    ChangeAnimation(AnimationType.DISS, LoopType.HOLD);
  }

  public override void PlayFlub(Fighter opponent, bool isRetort)
  {
    // Needs flubCounts to have been created by Reset.
    int index = Randomizer.RandomInt(0, 9, flubCounts);
    flubCounts[index]++;
    ChangeAnimation(AnimationType.DISS, LoopType.HOLD);
    PlayEvent(flubSounds[index]);
  }

  public override void PlayHurt(Fighter opponent, int damage)
  {
    // Below 40 damage, neither the hurt gesture nor the damage voice plays.
    if (damage >= 40)
    {
      ChangeAnimation(AnimationType.HURT, LoopType.GESTURE);
      PlayVoice(damageSounds);
    }
  }

  public override void PlayDefeat()
  {
    PlayEvent(defeatSound);
    base.PlayDefeat();
  }

  public override void PlayWinOutro(Fighter opponent)
  {
    // In story mode, unless the roll is 3, a fresh opponent-specific instance is created into
    // currentQuote and played through PlayVoice. Otherwise one of the preloaded general victory
    // events plays.
    if (GameState.Mode == GameMode.STORY_MODE
      && Randomizer.RandomInt(0, 3) != 3)
    {
      int index = Randomizer.RandomInt(0, 1);

      switch (opponent.Type)
      {
        case FighterType.DTRICK:
          currentQuote = RuntimeManager.CreateInstance(victoryDietrich[index]);
          break;
        case FighterType.FULANA:
          currentQuote = RuntimeManager.CreateInstance(victoryFulana[index]);
          break;
        case FighterType.SERGHEI:
          currentQuote = RuntimeManager.CreateInstance(victorySerghei[index]);
          break;
        case FighterType.STAG:
          currentQuote = RuntimeManager.CreateInstance(victoryStag[index]);
          break;
        case FighterType.TATSUFUMI:
          currentQuote = RuntimeManager.CreateInstance(victoryFumi);
          break;
      }

      PlayVoice();
    }
    else
    {
      int index = Randomizer.RandomInt(0, 8);
      PlayEvent(victory[index]);
    }

    ChangeAnimation(AnimationType.WIN, LoopType.LOOP);
  }

  public override void PlayLoseOutro(Fighter opponent)
  {
    ChangeAnimation(AnimationType.LOSE, LoopType.HOLD);
    // Picks one of the three defeat lines built in LoadAudio.
    int index = Randomizer.RandomInt(0, 2);
    PlayEvent(loseSounds[index]);
  }

  public override string GetDissString(Fighter opponent, int totalBeats)
  {
    // The tally is incremented before the beat check, so an unmatched totalBeats still counts the
    // index. With 8 beats, row 1 gives an 8-character string such as " CREEP  ".
    int index = Randomizer.RandomInt(0, 6, dissStringCounts);
    dissStringCounts[index]++;

    switch (totalBeats)
    {
      case 4:
        return DISS_STRINGS[0, index];
      case 8:
        return DISS_STRINGS[1, index];
      case 16:
        return DISS_STRINGS[2, index];
      default:
        return "ERROR";
    }
  }

  /// <summary>
  /// The setter swaps fighterSprite between the two sheets. The frame handler reads this property
  /// to choose between spriteRectangles and altRectangles.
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

      if (altCostume)
      {
        fighterSprite = bunnyAltSprite;
      }
      else
      {
        fighterSprite = bunnySprite;
      }
    }
  }

  public override Vector2 Dimensions
  {
    get
    {
      // Always the fixed cell size, whichever costume or animation is active.
      return new Vector2(CELL_WIDTH, CELL_HEIGHT);
    }
  }

  public override void HaltCurrentQuote()
  {
    // The intro is stopped immediately, before the base halts the current quote.
    if (intros[0] != null)
    {
      intros[0].stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
    }
    base.HaltCurrentQuote();
  }
}
