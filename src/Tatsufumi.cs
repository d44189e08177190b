using FMOD.Studio;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// The Fighter which represents the player (Tatsufumi).
/// </summary>
public class Tatsufumi : Fighter
{   
    public static bool loadedBank = false;

    /* Define some constants */
    private const int CELL_WIDTH = 119;
    private const int CELL_HEIGHT = 148;

    /* Define some nice readable constants for audio arrays in the functions below */
    private const int FLUB_SOUND_COUNT = 8;
    private const int INTRO_SOUND_COUNT = 17;
    private const int INTRO_BUNNY_SOUND = 0;
    private const int INTRO_DTRICK_SOUND = 2;
    private const int INTRO_FULANA_SOUND = 4;
    private const int INTRO_SERGEY_SOUND = 6;
    private const int INTRO_STAG_SOUND = 8;
    private const int INTRO_CONVERSATION_BUNNY = 10;
    private const int INTRO_CONVERSATION_RESPONSE_BUNNY = 11;
    private const int INTRO_CONVERSATION_SERGEY = 12;
    private const int INTRO_GENERIC_SOUND = 13;

    private const int OUTRO_SOUND_COUNT = 19;
    private const int OUTRO_BUNNY_SOUND = 0;
    private const int OUTRO_GENERIC_WIN_SOUND = 12;
    private const int OUTRO_LOSE_SOUND = 16;

    private const int OTHER_SOUND_COUNT = 10;
    private const int OTHER_AAH_SOUND = 0;
    private const int OTHER_AHHHH_SOUND = 1;
    private const int OTHER_GRR_SOUND = 2;
    private const int OTHER_HAHAHA_SOUND = 3;
    private const int OTHER_HAI_SOUND = 4;
    private const int OTHER_HUFF_SOUND = 5;
    private const int OTHER_PFFT_1_SOUND = 6;
    private const int OTHER_PFFT_2_SOUND = 7;
    private const int OTHER_PFFT_3_SOUND = 8;
    private const int OTHER_UH_SOUND = 9;

    private const int DISS_STRING_COUNT = 8;

    /** 2d array for the target Sprites. */
    private static Sprite[,] spriteRectangles = null;

    /** Array of sprites that make up this fighter. */
    private static Sprite[] tatsufumiSprite = null;

    /** Don't forget these */
    private static Sprite[] tatsufumiAltSprite = null;
    private static Sprite[,] altRectangles = null;

    /// <summary>
    /// Keeps track of the last few insult sounds used so we don't repeat them too often.
    /// </summary>
    private int[] insultCounts = null;

    /// <summary>
    /// Keeps track of the intro sounds we've played so we don't play them over and over again.
    /// </summary>
    private const int INTRO_EVENT_COUNT = 10;

    private EventInstance genericIntro;

	private FMOD.Studio.EventInstance fumiConversationResponseBunny;

    [FMODUnity.EventRef]
    private const int DAMAGE_SOUND_COUNT = 7;
    private const int MIRROR_COUNT = 11;

    /// <summary>
    /// Keeps track of the last few damage counts and to make sure we don't play them all the time.
    /// </summary>
    private int[] damageCounts = new int[DAMAGE_SOUND_COUNT];

    /// <summary>
    /// Keeps track of the last few flub counts and to make sure we don't stutter the player repeatedly.
    /// </summary>
    private int[] flubCounts = new int[FLUB_SOUND_COUNT];

    /// <summary>
    /// Keeps track of the last few "other sounds" and to make sure we don't play them all the time.
    /// </summary>
    private static int[] otherCounts = null;

    /// <summary>
    /// Keeps track of the last few "diss" calls and to make sure we aren't too repetivite in verbal harrassment.
    /// </summary>
    private static int[] dissStringCounts = null;

    /// <summary>
    /// An array containing possible damage sounds we can play.
    /// </summary>
    private EventInstance[] damageSounds = new EventInstance[DAMAGE_SOUND_COUNT];

    /// <summary>
    /// An array containing possible win sounds we can play.
    /// </summary>
    private EventInstance[] winSounds = new EventInstance[12];

    /// <summary>
    /// An array containing possible win sounds to play when matched up against the bunny.
    /// </summary>
    private EventInstance[] bunnyWinSounds = new EventInstance[2];

    /// <summary>
    /// An array holding possible flub sounds.
    /// </summary>
    private EventInstance[] flubSounds = new EventInstance[FLUB_SOUND_COUNT];

    /// <summary>
    /// An array holding possible insult sounds based on the current matchup
    /// </summary>
    private EventInstance[] insultSounds = new EventInstance[DISS_STRING_COUNT];

    /// <summary>
    /// An array holding sounds to play when matched up against Tatsufumi in mirror match.
    /// </summary>
    private EventInstance[] mirrorSounds = new EventInstance[MIRROR_COUNT];

    /// <summary>
    /// Static insult strings used to diss the opponent.
    /// </summary>
    private static readonly string[,] DISS_STRINGS = new string[,]
    { { "TURD", "ASS ", "TOOL", "BAKA", "WUSS", "DORK", "DUMB", "KUSO" },
      { "DUMB ASS", "YOUR MOM", "GAIJIN  ", " STUPID ", " WANKER ", "OTAKULOL", "CRY MORE", " BAKA DA" },
      { "YOU FART KNOCKER", " COMMIT  SEPPUKU", "SHOVE IT ASSWIPE", "LICK MY  BALLS  ", "EAT  MY  SHORTS ", "PLEASEDOHARAKIRI", "UHAVE NO NAKAMA ", " KEIKAKU  DOORI " } };

    /// <summary>
    /// Basic constructor, sets attributes that rarely change.
    /// </summary>
    /// <param name="initialOrientation">Which direction does this fighter face?</param>
    public Tatsufumi(Orientation initialOrientation) : base(FighterType.TATSUFUMI, tatsufumiSprite, initialOrientation)
    {
        // Set the cell width and height, which we'll need for the sprite sheet to work.
        this.cellWidth = CELL_WIDTH;
        this.cellHeight = CELL_HEIGHT;

        // Hook up delegates
        onAnimationFrameChanged += Tatsufumi_onAnimationFrameChanged;
    }

    /// <summary>
    /// Loads a image asset to use as the spritesheet for this fighter.
    /// </summary>
    public static void LoadContent()
    {
        // Row-major grid of 14 frame slots by 6 animation columns. Slots 0-6 hold the facing-right
        // frames and slots 7-13 the facing-left frames, because the frame handler adds 7 when
        // facing left.
        dissStringCounts = new int[DISS_STRING_COUNT];

        // HACK, load fighter
        tatsufumiSprite = Resources.LoadAll<Sprite>("Fighters/Tatsufumi");
        tatsufumiAltSprite = Resources.LoadAll<Sprite>("Fighters/Tatsufumi Alt");

        spriteRectangles = new Sprite[14, 6];
        altRectangles = new Sprite[14, 6];

        // Don't touch this
        // Fill out the collection of sprites which correspond to sprites in unity ("Spritesheet_0_*")
        for (int i = 0; i < 14; i++)
        {
            spriteRectangles[i, 0] = tatsufumiSprite[i];
            altRectangles[i, 0] = tatsufumiAltSprite[i];
        }

        // Sprites 14-17 map to slots 0, 1, 7 and 8 of column 1. Jumping j by 5 once it passes 1
        // moves the second pair to the facing-left half. That gives 2 frames per facing.
        for (int i = 14; i < 18; i++)
        {
            int j = i - 14;
            if (j > 1)
                j += 5;
            spriteRectangles[j, 1] = tatsufumiSprite[i];
            altRectangles[j, 1] = tatsufumiAltSprite[i];
        }

        // Sprites 18-19 map to slots 0 and 7 of column 2, one frame per facing.
        for (int i = 18; i < 20; i++)
        {
            int j = i - 18;
            if (j > 0)
                j += 6;
            spriteRectangles[j, 2] = tatsufumiSprite[i];
            altRectangles[j, 2] = tatsufumiAltSprite[i];
        }

        // Sprites 20-31 map to slots 0-5 and 7-12 of column 3, six frames per facing. Slots 6 and
        // 13 stay null.
        for (int i = 20; i < 32; i++)
        {
            int j = i - 20;
            if (j > 5)
                j += 1;
            spriteRectangles[j, 3] = tatsufumiSprite[i];
            altRectangles[j, 3] = tatsufumiAltSprite[i];
        }

        // Sprites 32-33 map to slots 0 and 7 of column 4, one frame per facing.
        for (int i = 32; i < 34; i++)
        {
            int j = i - 32;
            if (j > 0)
                j += 6;
            spriteRectangles[j, 4] = tatsufumiSprite[i];
            altRectangles[j, 4] = tatsufumiAltSprite[i];
        }

        // Sprites 34-37 map to slots 0, 1, 7 and 8 of column 5, two frames per facing.
        for (int i = 34; i < 38; i++)
        {
            int j = i - 34;
            if (j > 1)
                j += 5;
            spriteRectangles[j, 5] = tatsufumiSprite[i];
            altRectangles[j, 5] = tatsufumiAltSprite[i];
        }
    }

    /// <summary>
    /// Loads audio assets and attaches them to various FMOD events.
    /// </summary>
    public override void LoadAudio()
    {
        base.LoadAudio();
        // Load the FMOD resource bank for tatsufumi
        if (!loadedBank)
		{
			UnityEngine.Debug.Log("Fumi's bank wasn't loaded");
			FMODUnity.RuntimeManager.LoadBank("Tatsufumi");
			loadedBank = true;
		}

        // Insults are rebuilt on every call because they depend on the opponent. The intro, flub,
        // damage and victory events below are built once per instance, guarded by audioLoaded.
        LoadInsults();

        // Load the intro and outro sounds.
        if (!this.audioLoaded)
        {
            // This fighter can be in either slot. The opponent is the other player.
            Fighter opponent = GameState.PlayerTwo;

            if (GameState.PlayerTwo == this)
                opponent = GameState.PlayerOne;

            // Pick out the intro sound we need, based on the opponent.
            switch (opponent.Type)
            {
                case FighterType.BUNNY:
                    if (GameState.Mode == GameMode.VERSUS_MODE)
                    {
                        if (Randomizer.RandomInt(0, 1) == 0)
                            introInstance = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Intro/IntroFumiBunny");
                        else
                            introInstance = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Intro/IntroFumiGeneric");
					}
					else
					{
						// Outside versus mode the bunny intro is a two-part conversation.
						// PlayIntroHack plays the response part to keep this fighter animating
						// during the opponent's lines.
						introInstance = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Intro/IntroFumiConversationBunny");
						introInstance.setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);

						fumiConversationResponseBunny = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Intro/IntroFumiConversationResponseBunny");
						fumiConversationResponseBunny.setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
						events.Add(new EventInstance[] { fumiConversationResponseBunny });
					}
                    break;
                case FighterType.FULANA:
                    if (GameState.Mode == GameMode.STORY_MODE)
                        introInstance = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Intro/IntroFumiFulana");
                    else if (Randomizer.RandomInt(0, 1) == 0)
                        introInstance = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Intro/IntroFumiFulana");
                    else
                        introInstance = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Intro/IntroFumiGeneric");
                    break;
                case FighterType.SERGHEI:
                    if (GameState.Mode == GameMode.STORY_MODE)
                        introInstance = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Intro/IntroFumiConversationSerghei");
                    else if (Randomizer.RandomInt(0, 1) == 0)
                        introInstance = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Intro/IntroFumiSerghei");
                    else
                        introInstance = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Intro/IntroFumiGeneric");
                    break;
                case FighterType.DTRICK:
                    if (Randomizer.RandomInt(0, 1) == 0)
                        introInstance = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Intro/IntroFumiDietrich");
                    else
                        introInstance = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Intro/IntroFumiGeneric");
                    break;
                case FighterType.STAG:
                    if (GameState.Mode == GameMode.STORY_MODE)
                        introInstance = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Intro/Stag/lets finish this");
                    else if (Randomizer.RandomInt(0, 1) == 0)
                        introInstance = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Intro/IntroFumiStag");
                    else
                        introInstance = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Intro/IntroFumiGeneric");
                    break;
            }
			// Attach the event callback to the intro sound
			introInstance.setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);

			// Load flub sounds
			this.flubCounts = new int[FLUB_SOUND_COUNT];
            this.flubSounds = new EventInstance[FLUB_SOUND_COUNT];
            for (int i = 0; i < FLUB_SOUND_COUNT; i++)
            {
                this.flubSounds[i] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Flub/" + i);
                this.flubSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
			}
            this.events.Add(this.flubSounds);

            this.damageCounts = new int[DAMAGE_SOUND_COUNT];
            this.damageSounds = new EventInstance[DAMAGE_SOUND_COUNT];
            // Load damage sounds
            for (int i = 0; i < DAMAGE_SOUND_COUNT; i++)
            {
                this.damageSounds[i] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Damage/" + i);
                this.damageSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
			}
            this.events.Add(this.damageSounds);

            this.winSounds = new EventInstance[12];
            // Load outro sounds
            for (int i = 0; i < 12; i++)
            {
                this.winSounds[i] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Victory/" + i);
                this.winSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
			}
            this.events.Add(this.winSounds);

			defeatSound = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Damage/DefeatDamage");
			defeatSound.setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);

			audioLoaded = true;
        }
    }

    /// <summary>
    /// Reads insults from file and loads them.
    /// </summary>
    public override void LoadInsults()
    {
        insultCounts = new int[DISS_STRING_COUNT];
        // Existing insult instances are released before the array is replaced, so a reload does
        // not leave the old events alive.
        foreach (EventInstance instance in insultSounds)
        {
            if (instance != null)
                instance.release();
        }
        this.insultSounds = new EventInstance[DISS_STRING_COUNT];

        Fighter opponent = GameState.PlayerTwo;

        if (GameState.PlayerTwo == this)
            opponent = GameState.PlayerOne;

        switch (opponent.Type)
        {
            case FighterType.FULANA:
                for (int i = 0; i < DISS_STRING_COUNT; i++)
                {
                    this.insultSounds[i] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Battle/Fulana/" + i);
                    this.insultSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                }
                break;
            case FighterType.SERGHEI:
                for (int i = 0; i < DISS_STRING_COUNT; i++)
                {
                    this.insultSounds[i] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Battle/Serghei/" + i);
                    this.insultSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                }
                break;
            case FighterType.BUNNY:
                for (int i = 0; i < DISS_STRING_COUNT; i++)
                {
                    this.insultSounds[i] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Battle/Bunny/" + i);
                    this.insultSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                }
                this.bunnyWinSounds = new EventInstance[2];
                this.bunnyWinSounds[0] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Victory/bunny1");
                this.bunnyWinSounds[0].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                this.bunnyWinSounds[1] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Victory/bunny0");
                this.bunnyWinSounds[1].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                this.events.Add(this.bunnyWinSounds);
                break;
            case FighterType.DTRICK:
                for (int i = 0; i < DISS_STRING_COUNT; i++)
                {
                    this.insultSounds[i] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Battle/Dietrich/" + i);
                    this.insultSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                }
                break;
            case FighterType.STAG:
                for (int i = 0; i < DISS_STRING_COUNT; i++)
                {
                    this.insultSounds[i] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Battle/Stag/" + i);
                    this.insultSounds[i].setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                }
                break;
            case FighterType.TATSUFUMI:
                // Mirror counts and the mirror intro marker live on Fighter and are shared. They
                // are reset here each time a mirror match loads.
                Fighter.mirrorCounts = new int[MIRROR_COUNT];
                Fighter.mirrorIntro = -1;
                foreach (EventInstance instance in mirrorSounds)
                {
                    if (instance != null)
                        instance.release();
                }
                // Eleven lines reused from other matchups fill every MIRROR_COUNT slot. The count
                // of these assignments must match MIRROR_COUNT.
                int counter = 0;
                mirrorSounds[counter] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Battle/Bunny/3");
                counter++;
                mirrorSounds[counter] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Battle/Bunny/6");
                counter++;
                mirrorSounds[counter] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Battle/Bunny/1");
                counter++;
                mirrorSounds[counter] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Battle/Dietrich/1");
                counter++;
                mirrorSounds[counter] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Battle/Dietrich/5");
                counter++;
                mirrorSounds[counter] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Battle/Fulana/6");
                counter++;
                mirrorSounds[counter] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Battle/Serghei/0");
                counter++;
                mirrorSounds[counter] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Battle/Serghei/1");
                counter++;
                mirrorSounds[counter] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Battle/Serghei/6");
                counter++;
                mirrorSounds[counter] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Battle/Bunny/2");
                counter++;
                mirrorSounds[counter] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Tatsufumi/Battle/Dietrich/7");
                counter++;
                foreach (EventInstance instance in mirrorSounds)
                    instance.setCallback(quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                this.events.Add(this.mirrorSounds);
                break;
        }
        // In a mirror match insultSounds stays empty, so it is not registered. The mirror set was
        // registered instead.
        if (opponent.Type != FighterType.TATSUFUMI)
            this.events.Add(this.insultSounds);
    }

    /// <summary>
    /// Release content, currently does nothing.
    /// </summary>
    public override void ReleaseContent()
    {
        base.ReleaseContent();
    }

    /// <summary>
    /// provides a chance to stop any lingering processes.
    /// </summary>
    public override void ShutDown()
    {
        base.ShutDown();
    }

    /// <summary>
    /// Handles updating the fighter's animation and yappage.
    /// </summary>
    public override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Prepares the fighter to compete.
    /// </summary>
    public override void Initialize()
    {
        // Audio loads first, then Reset clears the repeat counters, then the base prepares the
        // rest.
        LoadAudio();
        Reset();
		base.Initialize();
    }

    /// <summary>
    /// Prepare the fighter for a match
    /// </summary>
    public override void Reset()
    {
        // Fresh counters give every line an equal history at the start of a match. The static
        // arrays are shared across instances.
        damageCounts = new int[DAMAGE_SOUND_COUNT];
        flubCounts = new int[FLUB_SOUND_COUNT];
        otherCounts = new int[OTHER_SOUND_COUNT];
        dissStringCounts = new int[DISS_STRING_COUNT];
        base.Reset();
    }

    /// <summary>
    /// Changes the animation state of this fighter.
    /// </summary>
    /// <param name="newAnimation">The requested animation state</param>
    /// <param name="loop">How do we loop this animation?</param>
    public override void ChangeAnimation(AnimationType newAnimation, LoopType loop)
    {
        
        /* Set up the time for each frame! */
        switch (newAnimation)
        {
            case AnimationType.DISS:
                this.animationFrameCount = 2;
                // Short opening frame, then a 2-second hold on the talking pose.
                this.frameLength = new float[this.animationFrameCount];
                this.frameLength[0] = 0.2f;
                this.frameLength[1] = 2.0f;
                break;
            case AnimationType.HURT:
                this.animationFrameCount = 1;
                this.frameLength = new float[this.animationFrameCount];
                for (int i = 0; i < this.animationFrameCount; i++)
                    this.frameLength[i] = 0.8f;
                break;
            case AnimationType.IDLE:
                this.animationFrameCount = 6;
                this.frameLength = new float[this.animationFrameCount];
                for (int i = 0; i < this.animationFrameCount; i++)
                    this.frameLength[i] = 0.2f;
                break;
            case AnimationType.LOSE:
                this.animationFrameCount = 2;
                this.frameLength = new float[this.animationFrameCount];
                for (int i = 0; i < this.animationFrameCount; i++)
                    this.frameLength[i] = 1f;
                break;
            case AnimationType.WALK:
                this.animationFrameCount = 7;
                this.frameLength = new float[this.animationFrameCount];
                for (int i = 0; i < this.animationFrameCount; i++)
                    this.frameLength[i] = 0.10f;
                break;
            case AnimationType.WIN:
                this.animationFrameCount = 1;
                this.frameLength = new float[this.animationFrameCount];
                for (int i = 0; i < this.animationFrameCount; i++)
                    this.frameLength[i] = 0.2f;
                break;
        }
        
        this.animation = newAnimation;
        this.AnimationFrame = 0;
        // The first frame's timer is loaded immediately, so the new animation starts with a full
        // first frame.
        this.frameTimer = this.frameLength[this.AnimationFrame];
        this.loopAnimation = loop;
    }

    /// <summary>
    /// Sets the attributes of a fighter based on the intro audio.
    /// </summary>
    /// <param name="opponent">The opponent we'll face, passed in case this fighter mimics after it</param>
    public override void PlayIntro(Fighter opponent)
    {
        PlayEvent(introInstance);
        ChangeAnimation(AnimationType.DISS, LoopType.HOLD);
    }

    //Hack to keep Fumi opponent animation going during the opponent section of the dialog
    public void PlayIntroHack()
    {
        PlayEvent(this.fumiConversationResponseBunny);
        ChangeAnimation(AnimationType.DISS, LoopType.HOLD);
    }
    /// <summary>
    /// Sets the attributes of a fighter based on the insult audio
    /// </summary>
    /// <param name="opponent">The opponent associated with this insult, passed in case they apply to the type</param>
    /// <param name="isRetort">is this insult a counterattack?</param>
    public override void PlayInsult(Fighter opponent, bool isRetort)
    {
        int index = 0;

        // Mirror matches have their own special set of insults.
        if (opponent.Type == FighterType.TATSUFUMI)
        {
            // Each count array is passed with its range and must have one slot per possible index.
            // The count is bumped after playing so the pick history reflects this line.
            index = Randomizer.RandomInt(0, MIRROR_COUNT - 1, Fighter.mirrorCounts);
            PlayEvent(mirrorSounds[index]);
            UnityEngine.Debug.Log("Fumi - Played mirror match insult " + index);
            Fighter.mirrorCounts[index]++;
        }
        else
        {
            index = Randomizer.RandomInt(0, DISS_STRING_COUNT - 1, insultCounts);
            PlayEvent(insultSounds[index]);
            UnityEngine.Debug.Log("Fumi - Played insult " + index + " against " + opponent.Type.ToString());
            insultCounts[index]++;
        }
        ChangeAnimation(AnimationType.DISS, LoopType.HOLD);
        // The subtitle index is the same index used for the sound, so line and text stay paired.
        new Subtitle(FighterType.TATSUFUMI, LineType.INSULT, index, opponent.Type);
    }

    /// <summary>
    /// Sets the attributes of a fighter based on the flub audio
    /// </summary>
    /// <param name="opponent">The opponent associated with this flub, passed in case they apply to the type</param>
    /// <param name="isRetort">is this insult a counterattack?</param>
    public override void PlayFlub(Fighter opponent, bool isRetort)
    {
        int index = Randomizer.RandomInt(0, FLUB_SOUND_COUNT - 1, flubCounts);
        // Flub 4 is kept for retorts only. A non-retort that draws it plays flub 3 instead, and
        // the count below is charged to 3.
        if (index == 4 && !isRetort)
            index = 3;
        ++flubCounts[index];
        ChangeAnimation(AnimationType.DISS, LoopType.HOLD);
        PlayEvent(flubSounds[index]);
        UnityEngine.Debug.Log("Fumi - Played flub " + index);
    }

    /// <summary>
    /// Sets the attributes of a fighter based on the damage audio
    /// </summary>
    /// <param name="opponent">The opponent who attacked us, if kind</param>
    /// <param name="damage">Did they score a big hit, or just "kind of" hit us?</param>
    public override void PlayHurt(Fighter opponent, int damage)
    {
        // Hits below 40 leave the animation and voice untouched.
        if (damage >= 40)
        {
            ChangeAnimation(AnimationType.HURT, LoopType.GESTURE);
            int index = Randomizer.RandomInt(0, DAMAGE_SOUND_COUNT - 1, damageCounts);
            PlayEvent(damageSounds[index]);
            ++damageCounts[index];
            UnityEngine.Debug.Log("Fumi - Played damage sound " + index);
        }
    }

    /// <summary>
    /// Finishing off Fumi, because he is that cool.
    /// FINISH HIM!
    /// </summary>
    public override void PlayDefeat()
    {
        PlayEvent(defeatSound);
        base.PlayDefeat();
    }

    /// <summary>
    /// Sets the attribibutes of a fighter based on the outro victory audio
    /// </summary>
    /// <param name="opponent">Who we faced off against last</param>
    public override void PlayWinOutro(Fighter opponent)
    {
        // In story mode the bunny victory line depends on which player slot the bunny is in, not
        // on the opponent argument. bunnyWinSounds is only filled when the bunny opponent was seen
        // in LoadInsults.
        if (GameState.Mode == GameMode.STORY_MODE && GameState.PlayerTwo.Type == FighterType.BUNNY)
        {
            PlayEvent(bunnyWinSounds[0]);
            UnityEngine.Debug.Log("Fumi - Played Outro bunny1 against " + opponent.Type.ToString() + " (Victory)");
        }
        else if (GameState.Mode == GameMode.STORY_MODE && GameState.PlayerOne.Type == FighterType.BUNNY)
        {
            PlayEvent(bunnyWinSounds[1]);
            UnityEngine.Debug.Log("Fumi - Played Outro bunny0 against " + opponent.Type.ToString() + " (Victory)");
        }
        else
        {
            // 0 to 11 inclusive covers all 12 entries of winSounds.
            int index = Randomizer.RandomInt(0, 11);
            UnityEngine.Debug.Log("Fumi - Played Outro " + index + " against " + opponent.Type.ToString() + " (Victory)");
            PlayEvent(winSounds[index]);
        }
        ChangeAnimation(AnimationType.WIN, LoopType.HOLD);
    }

    /// <summary>
    /// Sets the attributes of a fighter based on the outro defeat audio
    /// </summary>
    /// <param name="opponent">Who we faced off against last</param>
    public override void PlayLoseOutro(Fighter opponent)
    {
        doneTalking = false;
        // This picks defeat0, defeat1 or defeat2. The upper bound is inclusive here, as the coin
        // flips with RandomInt(0, 1) elsewhere show.
        int index = Randomizer.RandomInt(0, 2);
        string file = "event:/Fighters/Tatsufumi/Defeat/defeat" + index;
        UnityEngine.Debug.Log("Fumi - Played Outro " + index + " against " + opponent.Type.ToString() + " (Defeat)");
        ChangeAnimation(AnimationType.LOSE, LoopType.HOLD);
        PlayVoice(file);
    }

    /// <summary>
    /// Returns a string to fling at the opponent.
    /// </summary>
    /// <returns>A random insult</returns>
    public override string GetDissString(Fighter opponent, int totalBeats)
    {
        // The counter is bumped before the beat count is checked, so an unsupported beat count
        // still uses up an index.
        int index = Randomizer.RandomInt(0, DISS_STRING_COUNT - 1, dissStringCounts);
        ++dissStringCounts[index];
        // Each row's strings are as many characters as the beats they fill: 4, 8 or 16. Padding
        // spaces keep that length, so edit the text without changing it.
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
    /// Getter and setter for the fighter sprite collection.
    /// </summary>
    public override bool AltCostume
    {
        set
        {
            // Switching costume swaps the whole sheet. The frame handler separately reads
            // altRectangles or spriteRectangles from the same flag.
            this.altCostume = value;
            if (altCostume)
                fighterSprite = tatsufumiAltSprite;
            else
                fighterSprite = tatsufumiSprite;
        }

        get
        {
            return this.altCostume;
        }
    }

    /// <summary>
    /// Allows external classes to get to the fighter dimensions.
    /// </summary>
    public override Vector2 Dimensions
    {
        get
        {
            return new Vector2(CELL_WIDTH, CELL_HEIGHT);
        }
    }

	/// <summary>
	/// Halts the currently playing quote.
	/// </summary>
	public override void HaltCurrentQuote()
	{
        // The response event is held only by this class, so it is stopped here in addition to
        // whatever the base halts.
        if (fumiConversationResponseBunny != null)
            fumiConversationResponseBunny.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        base.HaltCurrentQuote();
	}

	/// <summary>
	/// Called when the animation frame changes. (Use for updating Sprites etc.)
	/// </summary>
	/// <param name="frame"></param>
	private void Tatsufumi_onAnimationFrameChanged(int frame)
    {
        // The facing-left frames sit 7 slots after the facing-right ones. AnimationFrame must stay
        // below 7, or it runs into the other facing or past the 14 rows.
        if (AltCostume)
        {
            if (orientation == Orientation.FACING_LEFT)
                this.CurrentSprite = altRectangles[AnimationFrame + 7, (int)animation];
            else
                this.CurrentSprite = altRectangles[AnimationFrame, (int)animation];
        }
        else
        {
            if (orientation == Orientation.FACING_LEFT)
                this.CurrentSprite = spriteRectangles[AnimationFrame + 7, (int)animation];
            else
                this.CurrentSprite = spriteRectangles[AnimationFrame, (int)animation];
        }
    }

	public override void SetDoneTalking(bool done)
	{
		base.SetDoneTalking(done);
	}
}
