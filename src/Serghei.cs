/*
 * Defines one playable fighter. It cuts loaded sprite sheets into frame tables by animation and
 * facing, and picks voice lines and on-screen diss words at random, passing per-line play counts
 * to each pick. During diss poses it also runs a separate bling overlay animation. The static
 * LoadContent must run before any instance is built, because the constructor hands the static
 * sprite array to the base. Initialize then calls LoadAudio, which loads the bank once, rebuilds
 * the opponent-specific insult events on every call through LoadInsults, and creates the intro and
 * defeat events once; Reset follows. During play, the Play methods start FMOD events and call
 * ChangeAnimation; Update advances the bling timer, and the two frame-changed handlers turn the
 * frame, facing and costume into sprites.
 */
using UnityEngine;
using FMOD.Studio;
using FMODUnity;

public class Serghei : Fighter
{
    /// <summary>
    /// Size of one sprite cell; the constructor copies it into cellWidth and cellHeight, and
    /// Dimensions reports the same pair.
    /// </summary>
    private const int CELL_WIDTH = 233;
    private const int CELL_HEIGHT = 205;

    /// <summary>
    /// Each count sets how many numbered event paths or instances are built, from index 0 up to
    /// count minus one.
    /// </summary>
    private const int FLUB_SOUND_COUNT = 11;
    private const int INTRO_SOUND_COUNT = 11;
    private const int INTRO_BUNNY_OR_TATSUFUMI = 0;
    private const int INTRO_TATSUFUMI = 1;
    private const int INTRO_CONVERSATION_DTRICK = 2;
    private const int INTRO_GENERIC_SOUND = 3;
    /// <summary>
    /// Outro indices 0–10 are win lines and 11–14 are loss lines. PlayWinOutro draws up to
    /// OUTRO_SOUND_COUNT - 1 - 4 = 10, and PlayLoseOutro draws from OUTRO_LOSE_SOUND = 11 to 14.
    /// </summary>
    private const int OUTRO_SOUND_COUNT = 15;
    private const int OUTRO_GENERIC_WIN_SOUND = 0;
    private const int OUTRO_LOSE_SOUND = 11;
    private const int OTHER_SOUND_COUNT = 7;
    private const int OTHER_HIIYAH_SOUND = 0;
    private const int OTHER_FEH_SOUND = 1;
    private const int OTHER_PFFT_SOUND = 2;
    private const int OTHER_CHOKE_SOUND = 3;
    private const int OTHER_GASP_SOUND = 4;
    private const int OTHER_PAINFUL_SOUND = 5;
    private const int OTHER_WINDED_SOUND = 6;

    /// <summary>
    /// Seconds per bling frame, one entry per bling style 0–5, indexed by currentBling, so every
    /// frame of a style lasts the same time. The array's length also bounds the style pick in
    /// ChangeAnimation and sizes blingCounts. A new style therefore needs an entry here, a case in
    /// the sprite switch of Serghei_onBlingFrameChanged, and a blingFrameMax rule.
    /// </summary>
    private static readonly float[] BLING_FRAME_LENGTH = new float[] { 0.1f, 1.0f, 0.5f, 0.75f, 0.5f, 0.2f };
    private const int DISS_STRING_COUNT = 7;
    /// <summary>
    /// GetDissString picks the row by beat count: row 0 for 4 beats, row 1 for 8 and row 2 for 16.
    /// Each entry's length, spaces included, equals that count. All rows have DISS_STRING_COUNT
    /// columns, so one picked index is valid in any row.
    /// </summary>
    private static readonly string[,] DISS_STRINGS = new string[,] {
        {"WEAK", " PIG", "RUNT", "PUBE", "ASS ", "WORN", "NERD"},
        {"BASTARD ", "WEAKLING", "PISS OFF", "FASCIST ", "YANKEE  ", "QUISLING", "CLUBFOOT"},
        {" GO TO  THEDEVIL", " BOUGIE  ASSHOLE", "I  KICK YOUR ASS", "IMPERIAL PUPPET ", " YOU DOG FUCKER ", "CLUELESSCONSUMER", "CENTRISTAGITPROP"} };
    /// <summary>
    /// Raw sprites of bling style 0; LoadContent reshapes the first eight of them into bling0rec.
    /// </summary>
    private static Sprite[] bling0 = null;
    private const int MIRROR_COUNT = 11;

    private const int DAMAGE_SOUND_COUNT = 5;

    /// <summary>
    /// Seconds left before the next bling frame; Update counts it down and ChangeAnimation reloads
    /// it for each new diss.
    /// </summary>
    private float blingTimer = BLING_FRAME_LENGTH[0];
    /// <summary>
    /// Gates the one-time story-mode opener against Stag in PlayInsult; it belongs to the instance,
    /// and Reset does not restore it.
    /// </summary>
    private bool haveNotDissedStag = true;

    /// <summary>
    /// The base receives the static sergheiSprite, which stays null until LoadContent has run, so
    /// LoadContent must come first.
    /// </summary>
    public Serghei(Orientation initialOrientation) : base(FighterType.SERGHEI, sergheiSprite, initialOrientation)
    {
        cellWidth = CELL_WIDTH;
        cellHeight = CELL_HEIGHT;
        // Moves the fighter 30 units further along its facing (+x when facing right, -x
        // otherwise); Reset repeats the same shift.
        if (orientation == Orientation.FACING_RIGHT)
        {
            position.x += 30.0f;
        }
        else
        {
            position.x -= 30.0f;
        }
        // Subscribed once per instance; these handlers turn frame changes into CurrentSprite and
        // bling overlay updates.
        onAnimationFrameChanged += Serghei_onAnimationFrameChanged;
        onBlingFrameChanged += Serghei_onBlingFrameChanged;
        // In story mode the left-facing Serghei gets a retort multiplier of 1.3 instead of 1.2;
        // attack and defense are 0.9 in both branches.
        if (GameState.Mode == GameMode.STORY_MODE && initialOrientation == Orientation.FACING_LEFT)
        {
            attackMod = 0.9f;
            retortMod = 1.3f;
            defenseMod = 0.9f;
        }
        else
        {
            attackMod = 0.9f;
            retortMod = 1.2f;
            defenseMod = 0.9f;
        }
    }

    #region Content Management

    /// <summary>
    /// Static, so the Serghei bank is loaded at most once while this flag stays true, however many
    /// instances call LoadAudio.
    /// </summary>
    public static bool loadedBank = false;

    private static Sprite[] sergheiSprite = null;
    private static Sprite[] sergheiAltSprite = null;
    /// <summary>
    /// Frame tables indexed [row, column]. The frame handler uses (int)animation as the column and
    /// AnimationFrame as the row, and rows from 7 up hold the frames for a left-facing fighter.
    /// </summary>
    private static Sprite[,] spriteRectangles = null;
    private static Sprite[,] altRectangles = null;
    /// <summary>
    /// bling0rec is indexed [frame, facing]: column 0 is used facing right and column 1 facing
    /// left.
    /// </summary>
    private static Sprite[,] bling0rec = null;
    private static Sprite[] bling1rec = null;
    private static Sprite[] bling2rec = null;
    private static Sprite[] bling3rec = null;
    private static Sprite[] bling4rec = null;
    private static Sprite[] bling5rec = null;

    /// <summary>
    /// Play counts passed to Randomizer with each pick and incremented after it. They are static,
    /// so all Serghei instances share them, and Reset on any instance clears the flub, other,
    /// diss-string and bling counts.
    /// </summary>
    private static int[] flubCounts = null;
    private static int[] insultCounts = null;
    private static int[] otherCounts = null;
    private static int[] dissStringCounts = null;
    private static int[] blingCounts = null;
    private static int[] damageCounts = null;

    /// <summary>
    /// Static, so all instances share it; every LoadAudio run with audioLoaded false replaces it
    /// with a new array.
    /// </summary>
    private static EventInstance[] introGeneric = new EventInstance[INTRO_SOUND_COUNT];

    /// <summary>
    /// FMOD event path, instantiated by PlayIntro when this intro is chosen.
    /// </summary>
    [EventRef]
    private static string introFumi = "event:/Fighters/Serghei/Intro/Fumi";

    [EventRef]
    private static string introFumiBunny = "event:/Fighters/Serghei/Intro/FumiBunny";

    [EventRef]
    private static string introDietrichConversation = "event:/Fighters/Serghei/Intro/DietrichConversation";

    [EventRef]
    private static string introDietrich = "event:/Fighters/Serghei/Intro/Dietrich";

    [EventRef]
    private static string introFulana = "event:/Fighters/Serghei/Intro/Fulana";

    [EventRef]
    private static string introStag = "event:/Fighters/Serghei/Intro/Stag";

    /// <summary>
    /// LoadContent fills this with numbered event paths; each play creates a new instance from the
    /// chosen path.
    /// </summary>
    [EventRef]
    private static string[] flubSounds = new string[FLUB_SOUND_COUNT];

    [EventRef]
    private static string[] damageSounds = new string[DAMAGE_SOUND_COUNT];

    [EventRef]
    private static string[] outroSounds = new string[OUTRO_SOUND_COUNT];

    /// <summary>
    /// Per-instance insult events, rebuilt by LoadInsults for the current opponent; slot i holds
    /// path number i of that opponent's folder.
    /// </summary>
    private EventInstance[] insultSounds = new EventInstance[8];
    /// <summary>
    /// Eleven lines taken from the other opponents' folders, used only when the opponent is also
    /// Serghei.
    /// </summary>
    private EventInstance[] mirrorSounds = new EventInstance[MIRROR_COUNT];

    /// <summary>
    /// LoadAudio runs before Reset, so the opponent's insult events and counts exist before the
    /// base initialisation.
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
    /// Static; run once before any instance is built. The loops below read indices 0–47 of both
    /// sheets, so each sheet needs at least 48 sprites, in this order, with the alt sheet laid out
    /// like the main one.
    /// </summary>
    public static void LoadContent()
    {
        #region static counter storage

        dissStringCounts = new int[DISS_STRING_COUNT];

        #endregion

        #region Sprites

        sergheiSprite = Resources.LoadAll<Sprite>("Fighters/Sergey");
        sergheiAltSprite = Resources.LoadAll<Sprite>("Fighters/Sergey Alt");
        // The row count only has to cover the highest row written, which is 13.
        spriteRectangles = new Sprite[15, 6];
        altRectangles = new Sprite[15, 6];
        // Column 1: sprites 0–13 go to rows 0–13, which is seven rows for a right-facing fighter
        // followed by seven for a left-facing one.
        for (int i = 0; i < 14; i++)
        {
            spriteRectangles[i, 1] = sergheiSprite[i];
            altRectangles[i, 1] = sergheiAltSprite[i];
        }
        // Column 2: sprite 14 goes to row 0 and sprite 15 to row 7 (j = 1, then +6), one frame per
        // facing.
        for (int i = 14; i < 16; i++)
        {
            int j = i - 14;
            if (j > 0)
                j += 6;
            spriteRectangles[j, 2] = sergheiSprite[i];
            altRectangles[j, 2] = sergheiAltSprite[i];
        }
        // Column 3: j 0–3 stay at rows 0–3 and j 4–7 move to rows 7–10; for example, sprite 20
        // gives j = 4 and is stored at row 7.
        for (int i = 16; i < 24; i++)
        {
            int j = i - 16;
            if (j > 3)
                j += 3;
            spriteRectangles[j, 3] = sergheiSprite[i];
            altRectangles[j, 3] = sergheiAltSprite[i];
        }
        // Column 4: twelve sprites fill rows 0–11 without a gap, so this column has no separate
        // left-facing block at row 7.
        for (int i = 24; i < 36; i++)
        {
            int j = i - 24;
            spriteRectangles[j, 4] = sergheiSprite[i];
            altRectangles[j, 4] = sergheiAltSprite[i];
        }
        // Column 5: j 0–5 go to rows 0–5, and j 6–11 shift by one to rows 7–12, leaving row 6
        // empty. For example, sprite 42 gives j = 6 and is stored at row 7.
        for (int i = 36; i < 48; i++)
        {
            int j = i - 36;
            if (j > 5)
                j++;
            spriteRectangles[j, 5] = sergheiSprite[i];
            altRectangles[j, 5] = sergheiAltSprite[i];
        }

        #region Blings

        bling0 = Resources.LoadAll<Sprite>("Blingees/bling0");
        bling0rec = new Sprite[4, 2];
        // Sprite i + j*4 lands at [i, j], so sprites 0–3 form the right-facing column and 4–7 the
        // left-facing one; for example, [2, 1] holds sprite 6.
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                bling0rec[i, j] = bling0[i + (j * 4)];
            }
        }
        bling1rec = Resources.LoadAll<Sprite>("Blingees/bling1");
        bling2rec = Resources.LoadAll<Sprite>("Blingees/bling2");
        bling3rec = Resources.LoadAll<Sprite>("Blingees/bling3");
        bling4rec = Resources.LoadAll<Sprite>("Blingees/bling4");
        bling5rec = Resources.LoadAll<Sprite>("Blingees/blingbow");

        #endregion Blings

        #endregion Sprites

        #region Audio

        flubCounts = new int[FLUB_SOUND_COUNT];
        for (int i = 0; i < FLUB_SOUND_COUNT; i++)
        {
            flubSounds[i] = "event:/Fighters/Serghei/Flub/" + i.ToString();
        }

        damageCounts = new int[DAMAGE_SOUND_COUNT];
        for (int i = 0; i < DAMAGE_SOUND_COUNT; i++)
        {
            damageSounds[i] = "event:/Fighters/Serghei/Damage/" + i.ToString();
        }

        for (int i = 0; i < OUTRO_SOUND_COUNT; i++)
        {
            outroSounds[i] = "event:/Fighters/Serghei/Outro/" + i.ToString();
        }

        #endregion Audio

        #region Counts

        // Sized 8 to match insultSounds; LoadInsults replaces it again once the opponent is known.
        insultCounts = new int[8];
        mirrorCounts = new int[MIRROR_COUNT];
        otherCounts = new int[OTHER_SOUND_COUNT];
        blingCounts = new int[BLING_FRAME_LENGTH.Length];

        #endregion Counts
    }

    /// <summary>
    /// Releases the previous insultSounds instances before replacing the array and its counts.
    /// </summary>
    public override void LoadInsults()
    {
        foreach (EventInstance instance in insultSounds)
        {
            if (instance != null )
            {
                instance.release();
            }
        }
        insultSounds = new EventInstance[8];
        insultCounts = new int[8];

        // The opponent is whichever of GameState's two players is not this instance.
        Fighter opponent = GameState.PlayerTwo;
        if (GameState.PlayerTwo == this)
            opponent = GameState.PlayerOne;

        // Each named opponent gets eight lines from its own folder, each registered with
        // quoteEvent for timeline markers. An opponent type not listed leaves insultSounds as the
        // new default array.
        switch (opponent.Type)
        {
            case FighterType.DTRICK:
                for (int i = 0; i < 8; i++)
                {
                    insultSounds[i] = RuntimeManager.CreateInstance("event:/Fighters/Serghei/Battle/Dietrich/" + i.ToString());
                    insultSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                }
                break;

            case FighterType.BUNNY:
                for (int i = 0; i < 8; i++)
                {
                    insultSounds[i] = RuntimeManager.CreateInstance("event:/Fighters/Serghei/Battle/Bunny/" + i.ToString());
                    insultSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                }
                break;

            case FighterType.TATSUFUMI:
                for (int i = 0; i < 8; i++)
                {
                    insultSounds[i] = RuntimeManager.CreateInstance("event:/Fighters/Serghei/Battle/Fumi/" + i.ToString());
                    insultSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                }
                break;

            // Mirror match: mirrorIntro is set to -1, so PlayIntro starts with no recorded intro,
            // and the mirror lines and counts are rebuilt. insultSounds keeps its default entries
            // in this branch.
            case FighterType.SERGHEI:
                mirrorIntro = -1;
                mirrorCounts = new int[MIRROR_COUNT];
                mirrorSounds = new EventInstance[MIRROR_COUNT];
                // j steps through slots 0–10 in order, filling all MIRROR_COUNT entries.
                int j = 0;
                mirrorSounds[j] = RuntimeManager.CreateInstance("event:/Fighters/Serghei/Battle/Bunny/0");
                j++;
                mirrorSounds[j] = RuntimeManager.CreateInstance("event:/Fighters/Serghei/Battle/Bunny/2");
                j++;
                mirrorSounds[j] = RuntimeManager.CreateInstance("event:/Fighters/Serghei/Battle/Bunny/3");
                j++;
                mirrorSounds[j] = RuntimeManager.CreateInstance("event:/Fighters/Serghei/Battle/Bunny/4");
                j++;
                mirrorSounds[j] = RuntimeManager.CreateInstance("event:/Fighters/Serghei/Battle/Bunny/5");
                j++;
                mirrorSounds[j] = RuntimeManager.CreateInstance("event:/Fighters/Serghei/Battle/Fumi/2");
                j++;
                mirrorSounds[j] = RuntimeManager.CreateInstance("event:/Fighters/Serghei/Battle/Dietrich/1");
                j++;
                mirrorSounds[j] = RuntimeManager.CreateInstance("event:/Fighters/Serghei/Battle/Dietrich/4");
                j++;
                mirrorSounds[j] = RuntimeManager.CreateInstance("event:/Fighters/Serghei/Battle/Dietrich/7");
                j++;
                mirrorSounds[j] = RuntimeManager.CreateInstance("event:/Fighters/Serghei/Battle/Stag/6");
                j++;
                mirrorSounds[j] = RuntimeManager.CreateInstance("event:/Fighters/Serghei/Battle/Fumi/7");
                j++;
                foreach (EventInstance instance in mirrorSounds)
                {
                    instance.setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                }
                // The mirror set is registered in events here; every other opponent registers
                // insultSounds after the switch.
                events.Add(mirrorSounds);
                break;

            case FighterType.STAG:
                for (int i = 0; i < 8; i++)
                {
                    insultSounds[i] = RuntimeManager.CreateInstance("event:/Fighters/Serghei/Battle/Stag/" + i.ToString());
                    insultSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                }
                break;
            case FighterType.FULANA:
                for (int i = 0; i < 8; i++)
                {
                    insultSounds[i] = RuntimeManager.CreateInstance("event:/Fighters/Serghei/Battle/Fulana/" + i.ToString());
                    insultSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                }
                break;
        }
        if (opponent.Type != FighterType.SERGHEI)
            events.Add(insultSounds);
    }

    /// <summary>
    /// The bank is loaded before any CreateInstance call below. LoadInsults runs on every call,
    /// while the intro and defeat events are created only while audioLoaded is false.
    /// </summary>
    public override void LoadAudio()
    {
        base.LoadAudio();
        if (!loadedBank)
        {
            Debug.Log("Serghei's bank wasn't loaded");
            RuntimeManager.LoadBank("Serghei", false);
            loadedBank = true;
        }
        LoadInsults();
        if (!audioLoaded)
        {
            introGeneric = new EventInstance[INTRO_SOUND_COUNT];
            for (int i = 0; i < INTRO_SOUND_COUNT; i++)
            {
                introGeneric[i] = RuntimeManager.CreateInstance("event:/Fighters/Serghei/Intro/Generic/" + i.ToString());
                introGeneric[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
            }
            events.Add(introGeneric);
            defeatSound = RuntimeManager.CreateInstance("event:/Fighters/Serghei/Damage/DefeatDamage");
            defeatSound.setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
            audioLoaded = true;
        }
    }


    public override void ReleaseContent()
    {
        base.ReleaseContent();
    }

    #endregion Content Management

    #region Updates

    public override void Update()
    {
        base.Update();

        // A negative currentBling means no bling style is active, so the timer is left alone.
        if (currentBling >= 0)
        {
            blingTimer -= Time.deltaTime;
            // A loop rather than an if, so one long frame can advance several bling frames. For
            // example, style 2 (0.5 s) with 0.5 s left and deltaTime 1.2 reaches -0.7, then -0.2
            // after one step and 0.3 after a second, advancing two frames.
            while (blingTimer < 0.0f)
            {
                blingTimer += BLING_FRAME_LENGTH[currentBling];
                BlingFrame++;
                // Frames run from 0 to blingFrameMax inclusive and then wrap back to 0.
                if (BlingFrame > blingFrameMax)
                {
                    BlingFrame = 0;
                }

            }
        }
    }

    #endregion Updates

    #region Actions

    /// <summary>
    /// insultCounts and mirrorCounts are not cleared here; LoadInsults clears them.
    /// </summary>
    public override void Reset()
    {
        flubCounts = new int[FLUB_SOUND_COUNT];
        otherCounts = new int[OTHER_SOUND_COUNT];
        dissStringCounts = new int[DISS_STRING_COUNT];
        blingCounts = new int[BLING_FRAME_LENGTH.Length];

        // The 30-unit facing shift is applied after base.Reset, on top of whatever position that
        // call leaves.
        base.Reset();
        if (orientation == Orientation.FACING_RIGHT)
        {
            position.x += 30.0f;
        }
        else
        {
            position.x -= 30.0f;
        }
    }

    /// <summary>
    /// Each listed animation sets its frame count and one duration shared by all its frames; an
    /// unlisted animation type keeps the previous frame count and durations. The shared tail then
    /// restarts at frame 0 and loads that frame's duration into frameTimer.
    /// </summary>
    public override void ChangeAnimation(AnimationType newAnimation, LoopType loop)
    {
        switch (newAnimation)
        {
            case AnimationType.DISS:
                animationFrameCount = 7;
                frameLength = new float[animationFrameCount];
                for (int i = 0; i < animationFrameCount; i++)
                {
                    frameLength[i] = 0.1f;
                }
                // Picks a style between the first and last index of BLING_FRAME_LENGTH, passing
                // blingCounts so Randomizer sees how often each style has come up; the count is
                // raised after the pick.
                currentBling = Randomizer.RandomInt(0, BLING_FRAME_LENGTH.Length - 1, blingCounts);
                BlingFrame = 0;
                // blingFrameMax is the last frame index of the chosen style. Style 0 cycles 0–3,
                // matching its four bling0rec rows; style 1 cycles 0–1, style 5 cycles 0–5, and
                // styles 2, 3 and 4 cycle 0–2.
                if (currentBling == 0)
                    blingFrameMax = 3;
                else if (currentBling == 1)
                    blingFrameMax = 1;
                else if (currentBling == 4)
                    blingFrameMax = 2;
                else if (currentBling == 5)
                    blingFrameMax = 5;
                else
                    blingFrameMax = 2;
                blingTimer = BLING_FRAME_LENGTH[currentBling];
                blingCounts[currentBling]++;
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
                // Idle clears any bling overlay left over from a diss.
                SetBlingSprite(null, 0, 0);
                animationFrameCount = 4;
                frameLength = new float[animationFrameCount];
                // The alt costume's idle loop runs slower: four frames at 0.25 s take 1.0 s,
                // against 0.88 s at 0.22 s.
                if (altCostume)
                {
                    for (int i = 0; i < animationFrameCount; i++)
                    {
                        frameLength[i] = 0.25f;
                    }
                }
                else
                {
                    for (int i = 0; i < animationFrameCount; i++)
                    {
                        frameLength[i] = 0.22f;
                    }
                }
                break;
            case AnimationType.LOSE:
                animationFrameCount = 6;
                frameLength = new float[animationFrameCount];
                for (int i = 0; i < animationFrameCount; i++)
                {
                    frameLength[i] = 0.08f;
                }
                break;
            case AnimationType.WALK:
                animationFrameCount = 7;
                frameLength = new float[animationFrameCount];
                for (int i = 0; i < animationFrameCount; i++)
                {
                    frameLength[i] = 0.1f;
                }
                break;
            case AnimationType.WIN:
                // A left-facing win moves 70 units right; the frame handler draws win frames from
                // the unshifted rows, the ones it uses for a right-facing fighter.
                if (orientation == Orientation.FACING_LEFT)
                {
                    position.x += 70.0f;
                }
                animationFrameCount = 12;
                frameLength = new float[animationFrameCount];
                for (int i = 0; i < animationFrameCount; i++)
                {
                    frameLength[i] = 0.14f;
                }
                break;
        }
        animation = newAnimation;
        AnimationFrame = 0;
        frameTimer = frameLength[animationFrame];
        loopAnimation = loop;
    }

    /// <summary>
    /// Story mode against Dietrich always plays the conversation intro. Against Tatsufumi or Bunny,
    /// two coin flips in turn choose FumiBunny, then Fumi, then a generic line, which gives 1/2,
    /// 1/4 and 1/4 if each flip is even. Paths that return early set the diss animation themselves;
    /// the others reach the call at the end.
    /// </summary>
    public override void PlayIntro(Fighter opponent)
    {
        if (GameState.Mode == GameMode.STORY_MODE && opponent.Type == FighterType.DTRICK)
        {
            currentQuote = RuntimeManager.CreateInstance(introDietrichConversation);
            PlayVoice();
        }
        else
        {
            if (opponent.Type == FighterType.TATSUFUMI || opponent.Type == FighterType.BUNNY)
            {
                if (Randomizer.RandomInt(0, 1) == 0)
                {
                    currentQuote = RuntimeManager.CreateInstance(introFumiBunny);
                    PlayVoice();
                    ChangeAnimation(AnimationType.DISS, LoopType.HOLD);
                    return;
                }
            }
            if (opponent.Type == FighterType.TATSUFUMI || opponent.Type == FighterType.BUNNY)
            {
                if (Randomizer.RandomInt(0, 1) == 0)
                {
                    currentQuote = RuntimeManager.CreateInstance(introFumi);
                    PlayVoice();
                    ChangeAnimation(AnimationType.DISS, LoopType.HOLD);
                    return;
                }
            }
            // Generic intros are drawn from index 3 to INTRO_SOUND_COUNT - 1 = 10, so slots 0–2 of
            // introGeneric are never played here.
            int i = Randomizer.RandomInt(3, INTRO_SOUND_COUNT - 1);
            // In a mirror match, a draw equal to mirrorIntro is redrawn until it differs. Only a
            // first draw that already differs is stored, so after LoadInsults sets mirrorIntro to
            // -1, the first intro played records its index.
            if (opponent.Type == FighterType.SERGHEI)
            {
                if (i == mirrorIntro)
                {
                    while (i == mirrorIntro)
                    {
                        i = Randomizer.RandomInt(3, INTRO_SOUND_COUNT - 1);
                    }
                }
                else
                {
                    mirrorIntro = i;
                }
            }
            PlayEvent(introGeneric[i]);
        }
        ChangeAnimation(AnimationType.DISS, LoopType.HOLD);
    }

    public override void PlayInsult(Fighter opponent, bool isRetort)
    {
        if (GameState.Mode == GameMode.STORY_MODE && opponent.Type == FighterType.STAG && haveNotDissedStag)
        {
            int i = 7;
            PlayEvent(insultSounds[i]);
            insultCounts[i] += 8;
            ChangeAnimation(AnimationType.DISS, LoopType.HOLD);
            haveNotDissedStag = false;
        }
        else
        {
            int i;
            if (opponent.Type == FighterType.TATSUFUMI && !isRetort)
            {
                i = Randomizer.RandomInt(0, 5, insultCounts);
            }
            else if (opponent.Type == FighterType.STAG)
            {
                i = Randomizer.RandomInt(0, 6, insultCounts);
            }
            else if (opponent.Type == FighterType.SERGHEI)
            {
                i = Randomizer.RandomInt(0, MIRROR_COUNT - 2, mirrorCounts);
            }
            else
            {
                i = Randomizer.RandomInt(0, 7, insultCounts);
            }

            switch (opponent.Type)
            {
                case FighterType.SERGHEI:
                    PlayEvent(mirrorSounds[i]);
                    break;
                default:
                    PlayEvent(insultSounds[i]);
                    break;
            }

            // The count that is raised belongs to the array the line was played from.
            if (opponent.Type != FighterType.SERGHEI)
                insultCounts[i]++;
            else
                mirrorCounts[i]++;
            ChangeAnimation(AnimationType.DISS, LoopType.HOLD);
        }
    }

    /// <summary>
    /// Non-retort flubs draw from 0–9, so flub 10 plays only as a retort. The chosen path gets a
    /// new instance in currentQuote before PlayVoice.
    /// </summary>
    public override void PlayFlub(Fighter opponent, bool isRetort)
    {
        int i;
        if (!isRetort)
        {
            i = Randomizer.RandomInt(0, FLUB_SOUND_COUNT - 2, flubCounts);
        }
        else
        {
            i = Randomizer.RandomInt(0, FLUB_SOUND_COUNT - 1, flubCounts);
        }
        currentQuote = RuntimeManager.CreateInstance(flubSounds[i]);
        Debug.Log("Serghei - Played flub " + i + " against " + opponent.Type.ToString());
        flubCounts[i]++;
        ChangeAnimation(AnimationType.DISS, LoopType.HOLD);
        PlayVoice();
    }

    /// <summary>
    /// Hits under 40 damage do nothing here: no animation change and no voice line.
    /// </summary>
    public override void PlayHurt(Fighter opponent, int damage)
    {
        if (damage >= 40)
        {
            ChangeAnimation(AnimationType.HURT, LoopType.GESTURE);
            int i = Randomizer.RandomInt(0, DAMAGE_SOUND_COUNT - 1, damageCounts);
            currentQuote = RuntimeManager.CreateInstance(damageSounds[i]);
            damageCounts[i]++;
            PlayVoice();
            Debug.Log("Serghei - Played damage sound " + i);
        }
    }

    /// <summary>
    /// The defeat voice starts before the base defeat handling runs.
    /// </summary>
    public override void PlayDefeat()
    {
        PlayEvent(defeatSound);
        base.PlayDefeat();
    }

    /// <summary>
    /// Win lines come from 0 to 15 - 1 - 4 = 10, leaving indices 11–14 to PlayLoseOutro.
    /// </summary>
    public override void PlayWinOutro(Fighter opponent)
    {
        int i = Randomizer.RandomInt(OUTRO_GENERIC_WIN_SOUND, OUTRO_SOUND_COUNT - 1 - 4);
        currentQuote = RuntimeManager.CreateInstance(outroSounds[i]);
        PlayVoice();
        Debug.Log("Serghei - Played outro " + i + " (Victory)");
        ChangeAnimation(AnimationType.WIN, LoopType.LOOP);
    }

    public override void PlayLoseOutro(Fighter opponent)
    {
        int i = Randomizer.RandomInt(OUTRO_LOSE_SOUND, OUTRO_SOUND_COUNT - 1);
        currentQuote = RuntimeManager.CreateInstance(outroSounds[i]);
        PlayVoice();
        Debug.Log("Serghei - Played outro " + i + " (Defeat)");
        ChangeAnimation(AnimationType.LOSE, LoopType.HOLD);
    }

    /// <summary>
    /// One column is picked for all three rows, and the row whose entries are totalBeats characters
    /// long is returned. Any beat count other than 4, 8 or 16 returns the literal ERROR, but the
    /// pick is still counted.
    /// </summary>
    public override string GetDissString(Fighter opponent, int totalBeats)
    {
        int i = Randomizer.RandomInt(0, DISS_STRING_COUNT - 1, dissStringCounts);
        dissStringCounts[i]++;
        switch (totalBeats)
        {
            case 4:
                return DISS_STRINGS[0, i];
            case 8:
                return DISS_STRINGS[1, i];
            case 16:
                return DISS_STRINGS[2, i];
            default:
                return "ERROR";
        }
    }

    #endregion

    #region Getters and Setters

    /// <summary>
    /// The setter swaps fighterSprite between the two loaded sheets; the frame handlers read
    /// altCostume on their own to choose between spriteRectangles and altRectangles.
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
                fighterSprite = sergheiAltSprite;
            }
            else
            {
                fighterSprite = sergheiSprite;
            }
        }
    }

    public override Vector2 Dimensions
    {
        get
        {
            return (new Vector2(CELL_WIDTH, CELL_HEIGHT));
        }
    }

    /// <summary>
    /// Ignores frame and reads AnimationFrame instead. A right-facing fighter, and any win, uses
    /// the row as it is; other left-facing frames add 7, so frame 2 facing left reads row 9 of the
    /// animation's column.
    /// </summary>
    void Serghei_onAnimationFrameChanged(int frame)
    {
        if (orientation == Orientation.FACING_RIGHT || animation == AnimationType.WIN)
        {
            if (!altCostume)
            {
                CurrentSprite = spriteRectangles[this.AnimationFrame, (int)animation];
            }
            else
            {
                CurrentSprite = altRectangles[this.AnimationFrame, (int)animation];
            }
        }
        else
        {
            if (!altCostume)
            {
                CurrentSprite = spriteRectangles[this.AnimationFrame + 7, (int)animation];
            }
            else
            {
                CurrentSprite = altRectangles[this.AnimationFrame + 7, (int)animation];
            }
        }
    }

    /// <summary>
    /// Draws the overlay only during a diss, from animation frame 2 onward, while a style is
    /// active. Sprites are indexed by the blingFrame field; the frame argument only filters out
    /// frames past blingFrameMax and is passed on to SetBlingSprite.
    /// </summary>
    void Serghei_onBlingFrameChanged(int frame)
    {
        if (frame > blingFrameMax)
            return;
        if (orientation == Orientation.FACING_RIGHT || animation == AnimationType.WIN)
        {
            if (animation == AnimationType.DISS && AnimationFrame >= 2 && currentBling >= 0)
            {
                //Serghei bling stuffs
                switch (currentBling)
                {
                    // Facing right, style 0 reads column 0 and style 1 reads sprite 0; the
                    // left-facing branch uses column 1 and sprite 1. Styles 1 and 4 show one
                    // sprite whatever the frame, while styles 2, 3 and 5 step through their
                    // sheets.
                    case 0:
                        SetBlingSprite(bling0rec[blingFrame, 0], currentBling, frame);
                        break;
                    case 1:
                        SetBlingSprite(bling1rec[0], currentBling, frame);
                        break;
                    case 2:
                        SetBlingSprite(bling2rec[blingFrame], currentBling, frame);
                        break;
                    case 3:
                        SetBlingSprite(bling3rec[blingFrame], currentBling, frame);
                        break;
                    case 4:
                        SetBlingSprite(bling4rec[0], currentBling, frame);
                        break;
                    case 5:
                        SetBlingSprite(bling5rec[blingFrame], currentBling, frame);
                        break;
                    default:
                        break;
                }
            }
        }
        else
        {
            // When no bling is drawn, this left-facing branch clears the overlay; the right-facing
            // branch above leaves it unchanged in that case.
            if (animation == AnimationType.DISS && AnimationFrame >= 2 && currentBling >= 0)
            {
                //Serghei bling stuff
                switch (currentBling)
                {
                    case 0:
                        SetBlingSprite(bling0rec[blingFrame, 1], currentBling, frame);
                        break;
                    case 1:
                        SetBlingSprite(bling1rec[1], currentBling, frame);
                        break;
                    case 2:
                        SetBlingSprite(bling2rec[blingFrame], currentBling, frame);
                        break;
                    case 3:
                        SetBlingSprite(bling3rec[blingFrame], currentBling, frame);
                        break;
                    case 4:
                        SetBlingSprite(bling4rec[0], currentBling, frame);
                        break;
                    case 5:
                        SetBlingSprite(bling5rec[blingFrame], currentBling, frame);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                SetBlingSprite(null, 0, 0);
            }
        }
    }

    public override void HaltCurrentQuote()
    {
        base.HaltCurrentQuote();
    }

    #endregion Getters and Setters
}
