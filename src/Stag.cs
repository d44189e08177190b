/*
 * Supplies one fighter's sprites, voice events and on-screen insult text on top of the shared
 * Fighter base. The static LoadContent must run before any instance is built, because it fills the
 * sprite arrays the constructor passes to the base and the path strings later play calls index.
 * Initialize then runs LoadAudio, which loads the FMOD bank and creates event instances for
 * intros, damage, defeat and opponent-specific insults, and after that Reset, which zeroes the
 * per-match usage counters. The Play methods pick a line at random, passing those counters to the
 * randomizer and bumping them after each pick. Every animation frame change looks up the sprite to
 * show from a table keyed by frame, animation and facing.
 */
using UnityEngine;
using FMOD.Studio;
using FMODUnity;


/// <summary>
/// Sprite rows are chosen from the static tables by the frame-change handler, and voice choice
/// depends on which player slot the other fighter holds.
/// </summary>
public class Stag : Fighter {

    const int CELL_WIDTH = 110;       // The width of this fighter's frame in the spritesheets
    const int CELL_HEIGHT = 150;      // The height of this fighter's frame in the spritesheets

    const int FLUB_SOUND_COUNT = 15;  // The number of Flubber sounds in this Fighter's sound bank
    const int INTRO_SOUND_COUNT = 11; //How many different intro sounds this character has
    const int INTRO_TATSUFUMI_SOUND = 9; //Which intro sound is dedicated to talking to Tatsufumi
    const int INTRO_FULANA_SOUND = 10; //Which intro sound is dedicated to talking to Fulana
    const int OUTRO_WIN_SOUND = 8; //How many outro sounds this character has when winning
    const int OUTRO_LOSE_SOUND = 6; //How many outro sounds this character has when losing
    const int OTHER_SOUND_COUNT = 1; // The number of non-Flubber, non-Insult, non-Outro, non-Intro sounds in this Fighter's sound bank
    const int DISS_STRING_COUNT = 8;  // The number of 16-beat Dissing Strings 
    const int DAMAGE_SOUND_COUNT = 4; //the number of damage sound cues

    /// <summary>
    /// Row 0 holds 4-beat texts, row 1 8-beat texts and row 2 16-beat texts, each padded with
    /// spaces toward its beat count. GetDissString picks the row from totalBeats and the column
    /// from a random selection.
    /// </summary>
    static readonly string[,] DISS_STRINGS = new string[,] {
    { "PUNK", "KID ", "RUNT", "HOBO", "YANK", "OKIE", "DUMB", "TARD" },
    { "PISSANT ", " DONKEY ", "PLEBIAN ", "BULLSHIT", "VARMINT ", "JACK ASS", "PUNK KID", " SHABBY " },
    { "SQUEAL  PIGGIE  ", "GIT LOST PEASANT", "SQUAT ONA CACTUS", "SUCK MAH JOHNSON", "  I OWN YER BUTT", "SHAMEFULAMERICAN", "LEECH ON SOCIETY", "CARPET  BAGGER" }
    };
    /// <summary>
    /// One instance is reused for every heavy hit; PlayHurt plays it and ReleaseContent releases
    /// it.
    /// </summary>
    private EventInstance damageSounds;
    /// <summary>
    /// Filled only when the opponent is also this fighter type, with 12 lines taken from the other
    /// opponents' insult sets.
    /// </summary>
    private EventInstance[] mirrorSounds = new EventInstance[MIRROR_COUNT];
    /// <summary>
    /// Rebuilt in LoadInsults each time audio loads, so the set always matches the current
    /// opponent.
    /// </summary>
    private EventInstance[] insultSounds = new EventInstance[DISS_STRING_COUNT];
    /// <summary>
    /// Static, so the FMOD bank load in LoadAudio is shared by every instance and runs once until
    /// something resets this public flag.
    /// </summary>
    public static bool loadedBank = false;

    /// <summary>
    /// Holds a single intro event, chosen in LoadAudio by the opponent and the game mode.
    /// </summary>
    private EventInstance[] intros = new EventInstance[1];

    /// <summary>
    /// Both sheets are loaded in LoadContent; the AltCostume setter swaps between them for the base
    /// sprite reference.
    /// </summary>
    static Sprite[] stagSprite = null;
    static Sprite[] stagAltSprite = null;

    /// <summary>
    /// Indexed [row, (int)animation]; the frame handler reads these instead of the raw sheets.
    /// </summary>
    static Sprite[,] spriteRectangles = null;
    static Sprite[,] altRectangles = null;

    /// <summary>
    /// Usage counters handed to the randomizer. Reset zeroes all of them except insultCounts, which
    /// LoadInsults recreates.
    /// </summary>
    static int[] flubCounts = null;
    static int[] insultCounts = null;
    static int[] otherCounts = null;
    static int[] dissStringCounts = null;
    /// <summary>
    /// A static non-const value, so it is already set when the mirrorSounds field initializer sizes
    /// its array.
    /// </summary>
    static int MIRROR_COUNT = 12;
    static int[] damageCounts = null;

    /// <summary>
    /// FMOD event paths built in LoadContent, for example "event:/Fighters/Stag/Flub/3", and played
    /// through PlayVoice by index.
    /// </summary>
    static string[] flubSounds = new string[FLUB_SOUND_COUNT];
    static string[] loseSounds = new string[OUTRO_LOSE_SOUND];
    static string[] winSounds = new string[OUTRO_WIN_SOUND];

    /// <summary>
    /// The base receives whatever stagSprite holds at this moment, which is null until LoadContent
    /// has run.
    /// </summary>
    public Stag(Fighter.Orientation initialOrientation) : base(Fighter.FighterType.STAG, stagSprite, initialOrientation) {
        cellWidth = CELL_WIDTH;
        cellHeight = CELL_HEIGHT;

        // Subscribing here means every frame change swaps in the matching sprite from the lookup
        // tables.
        onAnimationFrameChanged += Stag_onAnimationFrameChanged;

        // The modifiers change only in story mode. The left-facing Stag gets raised attack and
        // retort and lowered defense, the right-facing one gets milder 5% changes, and other modes
        // leave them as they are.
        if (GameState.Mode == GameMode.STORY_MODE && orientation == Orientation.FACING_LEFT)
        {
            //Normal stuff
            if (GameState.DifficultyModifier < 0 && GameState.DifficultyModifier > 0.15f)
            {
                attackMod = 1.1f;
                retortMod = 0.95f;
            }
            else
            {
                attackMod = 1.1f;
                defenseMod = 0.9f;
                retortMod = 1.1f;
            }
        }
        else if (GameState.Mode == GameMode.STORY_MODE && orientation == Orientation.FACING_RIGHT)
        {
            attackMod = 1.05f;
            defenseMod = 0.95f;
            retortMod = 1.05f;

        }


    }


    /// <summary>
    /// Must be called once before any Stag is constructed or audio is played. It fills the sprite
    /// tables and the flub, win and lose path arrays.
    /// </summary>
    public static void LoadContent()
    {
        // Each sheet needs at least 22 sprites, since the loops below read indices 0 through 21
        // from both.
        stagSprite = Resources.LoadAll<Sprite>("Fighters/Stag");
        stagAltSprite = Resources.LoadAll<Sprite>("Fighters/Stag Alt");

        // The first index is the frame and the second is the animation column. Rows 0-4 are
        // right-facing frames and rows 5-9 are left-facing frames, because the frame handler adds
        // 5 when facing left.
        spriteRectangles = new Sprite[11, 6];
        altRectangles = new Sprite[11, 6];


        // Sheet sprites 0-9 fill column 1 directly, giving five right-facing rows (0-4) and five
        // left-facing rows (5-9).
        for (int i = 0; i < 10; i++)
        {
            spriteRectangles[i, 1] = stagSprite[i];
            altRectangles[i, 1] = stagAltSprite[i];
        }
        
        // Two-frame columns: j goes 0 then 1+4=5, so sheet sprite 10 is the right-facing frame at
        // row 0 and sprite 11 is the left-facing frame at row 5.
        for (int i = 10; i < 12; i++)
        {
            int j = i - 10;

            if (j > 0)
                j += 4;

            spriteRectangles[j, 2] = stagSprite[i];
            altRectangles[j, 2] = stagAltSprite[i];
        }

        // Four sprites per column: j runs 0,1, then 2+3=5 and 3+3=6. Sprites 12-13 fill
        // right-facing rows 0-1 and sprites 14-15 fill left-facing rows 5-6.
        for (int i = 12; i < 16; i++)
        {
            int j = i - 12;

            if (j > 1)
                j += 3;

            spriteRectangles[j, 3] = stagSprite[i];
            altRectangles[j, 3] = stagAltSprite[i];
        }

        // Same 0,1,5,6 row mapping as column 3, for sheet sprites 16-19.
        for (int i = 16; i < 20; i++)
        {
            int j = i - 16;

            if (j > 1)
                j += 3;

            spriteRectangles[j, 4] = stagSprite[i];
            altRectangles[j, 4] = stagAltSprite[i];
            
        }

        // Same two-row mapping as column 2: sprite 20 goes to row 0 and sprite 21 to row 5.
        for (int i = 20; i < 22; i++)
        {
            int j = i - 20;

            if (j > 0)
                j += 4;
            spriteRectangles[j, 5] = stagSprite[i];
            altRectangles[j, 5] = stagAltSprite[i];
        }
        // insultCounts is recreated again in LoadInsults, so this array only matters until audio
        // is loaded.
        dissStringCounts = new int[DISS_STRING_COUNT];

        insultCounts = new int[DISS_STRING_COUNT];
        
        flubCounts = new int[FLUB_SOUND_COUNT];
        // Flub, defeat and victory events are addressed by number, so these paths only hold if the
        // bank names them 0..N-1.
        for (int i = 0; i < FLUB_SOUND_COUNT; i++)
            flubSounds[i] = "event:/Fighters/Stag/Flub/" + i;

        for (int i = 0; i < OUTRO_LOSE_SOUND; i++)
            loseSounds[i] = "event:/Fighters/Stag/Defeat/" + i;

        for (int i = 0; i < OUTRO_WIN_SOUND; i++)
            winSounds[i] = "event:/Fighters/Stag/Victory/" + i;

    }

    /// <summary>
    /// The base audio load runs first, then the shared bank load, then the insult rebuild, then the
    /// one-time creation of per-instance events.
    /// </summary>
    public override void LoadAudio() {

        base.LoadAudio();
        // Loading the bank before any CreateInstance call below keeps the Stag event paths
        // resolvable.
        if (!loadedBank)
        {
            Debug.Log("Stag's bank wasn't loaded");
            FMODUnity.RuntimeManager.LoadBank("Stag");

            loadedBank = true;
        }

        // Called outside the audioLoaded guard, so insult instances are rebuilt for the current
        // opponent on every call, even after the rest of the audio is set up.
        LoadInsults();

        // Everything inside is created once per instance. Later calls skip it, so a new opponent
        // does not get a new intro unless audioLoaded is cleared.
        if (!audioLoaded) {

            //Instance insult sounds
            //insult sounds were pre loaded in LoadInsult since stag's insults vary by opponent

            //Instance damage sound and outro sounds 
            damageSounds = RuntimeManager.CreateInstance("event:/Fighters/Stag/Damage/StagDamage");
            // The timeline-marker callback ties each event to quoteEvent; the same registration is
            // repeated for every instance created in this file.
            damageSounds.setCallback(quoteEvent, EVENT_CALLBACK_TYPE.TIMELINE_MARKER);

            defeatSound = RuntimeManager.CreateInstance("event:/Fighters/Stag/Damage/DefeatDamage");
            defeatSound.setCallback(quoteEvent, EVENT_CALLBACK_TYPE.TIMELINE_MARKER);

            //instance intro sounds

            Fighter opponent = GameState.PlayerTwo;

            // The opponent is whichever player slot is not this instance, so the same logic works
            // whether Stag is player one or player two.
            if (GameState.PlayerTwo == this)
            {
                opponent = GameState.PlayerOne;
            }

            intros = new EventInstance[1];

            // Story-mode bouts against these two opponents get a dedicated intro line; in other
            // modes they fall through to the random pool.
            if (opponent.Type == FighterType.TATSUFUMI && GameState.Mode == GameMode.STORY_MODE)
            {

                intros[0] = RuntimeManager.CreateInstance("event:/Fighters/Stag/Intro/IntroFumi"); //alternate dedicated quote

            }
            else if (opponent.Type == FighterType.FULANA && GameState.Mode == GameMode.STORY_MODE)
            {
                intros[0] = RuntimeManager.CreateInstance("event:/Fighters/Stag/Intro/BStag_OSFulana1.2"); //alternate dedicated quote
            }
            else
            {
                // The upper bound is INTRO_SOUND_COUNT - 3 = 8, which keeps the random pick off
                // the two dedicated intro numbers.
                int coin = Randomizer.RandomInt(0, INTRO_SOUND_COUNT - 3);

                //In a mirror match, avoid repeating the other Stag's intro
                if (opponent.Type == FighterType.STAG)
                {
                    //But first if it's the mirrored intro
                    if (coin == mirrorIntro)
                    {
                        // In a mirror match the first Stag to load records its pick in
                        // mirrorIntro. The second one rerolls until its pick differs, so the two
                        // intros are not the same line.
                        while (coin == mirrorIntro)
                        {
                            coin = Randomizer.RandomInt(0, INTRO_SOUND_COUNT - 3);
                        }
                    }
                    else
                        mirrorIntro = coin;
                }


                // The event name is the bare number, for example "event:/Fighters/Stag/Intro/4".
                intros[0] = RuntimeManager.CreateInstance("event:/Fighters/Stag/Intro/" + coin);
            }


            // Added to events only after the callback is set, so anything working through events
            // sees a fully set-up instance.
            intros[0].setCallback(quoteEvent, EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
            events.Add(intros);
            

            audioLoaded = true;
        }
    }

    /// <summary>
    /// Releases any previous insult instances, then creates eight new ones from the folder for the
    /// current opponent's type.
    /// </summary>
    public override void LoadInsults()
    {
        // Releasing first keeps the instances from the last load from lingering once the array is
        // replaced below.
        foreach (EventInstance instance in insultSounds)
        {
            if (instance != null)
                instance.release();
        }

        insultCounts = new int[DISS_STRING_COUNT];
        insultSounds = new EventInstance[DISS_STRING_COUNT];

        // Resolved the same way as in LoadAudio, from the player slot this instance does not hold.
        Fighter opponent = GameState.PlayerTwo;

        if (GameState.PlayerTwo == this)
        {
            opponent = GameState.PlayerOne;
        }

        //Instance insult sounds based on which opponent is in play
        switch (opponent.Type)
        {
            // Each opponent case reads paths 0-7 from its own folder, so every folder needs eight
            // numbered events.
            case FighterType.DTRICK:
                for (int i = 0; i < DISS_STRING_COUNT; i++)
                {
                    insultSounds[i] = RuntimeManager.CreateInstance("event:/Fighters/Stag/Battle/Dietrich/" + i);
                    insultSounds[i].setCallback(quoteEvent, EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                }
                break;
            case FighterType.BUNNY:
                for (int i = 0; i < DISS_STRING_COUNT; i++)
                {
                    insultSounds[i] = RuntimeManager.CreateInstance("event:/Fighters/Stag/Battle/Bunny/" + i);
                    insultSounds[i].setCallback(quoteEvent, EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                }
                break;
            case FighterType.TATSUFUMI:
                for (int i = 0; i < DISS_STRING_COUNT; i++)
                {
                    insultSounds[i] = RuntimeManager.CreateInstance("event:/Fighters/Stag/Battle/Fumi/" + i);
                    insultSounds[i].setCallback(quoteEvent, EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                }
                break;
            case FighterType.SERGHEI:
                for (int i = 0; i < DISS_STRING_COUNT; i++)
                {
                    insultSounds[i] = RuntimeManager.CreateInstance("event:/Fighters/Stag/Battle/Serghei/" + i);
                    insultSounds[i].setCallback(quoteEvent, EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                }
                break;
            // In a mirror match insultSounds is left as a fresh default array, and PlayInsult
            // draws from mirrorSounds instead.
            case FighterType.STAG:
                foreach (EventInstance instance in mirrorSounds)
                {
                    if (instance != null)
                        instance.release();
                }
                    // A hand-picked mix of lines from the other opponents' folders (Fulana 0, 2,
                    // 3, 7; Serghei 5, 6; Dietrich 1, 4; Bunny 5, 6, 7; Fumi 5), giving
                    // MIRROR_COUNT = 12 entries.
                    mirrorSounds[0] = RuntimeManager.CreateInstance("event:/Fighters/Stag/Battle/Fulana/" + 0);
                    mirrorSounds[1] = RuntimeManager.CreateInstance("event:/Fighters/Stag/Battle/Fulana/" + 2);
                    mirrorSounds[2] = RuntimeManager.CreateInstance("event:/Fighters/Stag/Battle/Fulana/" + 3);
                    mirrorSounds[3] = RuntimeManager.CreateInstance("event:/Fighters/Stag/Battle/Fulana/" + 7);

                    mirrorSounds[4] = RuntimeManager.CreateInstance("event:/Fighters/Stag/Battle/Serghei/" + 5);
                    mirrorSounds[5] = RuntimeManager.CreateInstance("event:/Fighters/Stag/Battle/Serghei/" + 6);

                    mirrorSounds[6] = RuntimeManager.CreateInstance("event:/Fighters/Stag/Battle/Dietrich/" + 1);
                    mirrorSounds[7] = RuntimeManager.CreateInstance("event:/Fighters/Stag/Battle/Dietrich/" + 4);
     
                    mirrorSounds[8] = RuntimeManager.CreateInstance("event:/Fighters/Stag/Battle/Bunny/" + 5);
                    mirrorSounds[9] = RuntimeManager.CreateInstance("event:/Fighters/Stag/Battle/Bunny/" + 6);
                    mirrorSounds[10] = RuntimeManager.CreateInstance("event:/Fighters/Stag/Battle/Bunny/" + 7);

                    mirrorSounds[11] = RuntimeManager.CreateInstance("event:/Fighters/Stag/Battle/Fumi/" + 5);


                // Every slot was just filled, so the callback is registered on all 12 instances.
                foreach (EventInstance instance in mirrorSounds)
                {
                    instance.setCallback(quoteEvent, EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                }
                events.Add(mirrorSounds);
                break;
            case FighterType.FULANA:
                for (int i = 0; i < DISS_STRING_COUNT; i++)
                {
                    insultSounds[i] = RuntimeManager.CreateInstance("event:/Fighters/Stag/Battle/Fulana/" + i);
                    insultSounds[i].setCallback(quoteEvent, EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                }
                break;
        }
        // Mirror matches registered mirrorSounds above instead. An opponent type with no case
        // still adds the default-filled array here.
        if(opponent.Type != FighterType.STAG)
            events.Add(insultSounds);

    }

    /// <summary>
    /// Only the damage instance is released here; everything else is left to the base class.
    /// </summary>
    public override void ReleaseContent() {

        if (damageSounds != null) damageSounds.release();

        base.ReleaseContent();
    }


    /// <summary>
    /// LoadAudio has to come before Reset. It rebuilds insultCounts, while Reset clears the other
    /// counters, so both start at zero for the match.
    /// </summary>
    public override void Initialize() {

        LoadAudio();
        Reset();

        base.Initialize();
    }

    public override void ShutDown() {

        base.ShutDown();
    }

    /// <summary>
    /// Zeroes the flub, other, diss-text and mirror usage counters, so weighting by past use starts
    /// fresh for each match.
    /// </summary>
    public override void Reset() {

        flubCounts = new int[FLUB_SOUND_COUNT];
        otherCounts = new int[OTHER_SOUND_COUNT];
        dissStringCounts = new int[DISS_STRING_COUNT];
        mirrorCounts = new int[MIRROR_COUNT];

        base.Reset();
    }

    /// <summary>
    /// Animations without a case keep the previous frameLength array. The timer read below then
    /// indexes that old array.
    /// </summary>
    public override void ChangeAnimation(AnimationType newAnimation, LoopType loop) {

        // Each case sets the frame count and per-frame seconds. For example, IDLE gives 2 × 0.625
        // s = 1.25 s per cycle, WALK gives 8 × 0.1 s = 0.8 s, and DISS gives 5 × 0.2 s = 1 s.
        switch (newAnimation) {

            case (AnimationType.DISS):
                animationFrameCount = (int)AnimationFrameCountType.FIVE;
                frameLength = new float[animationFrameCount];
                frameLength[0] = 0.2f;
                frameLength[1] = 0.2f;
                frameLength[2] = 0.2f;
                frameLength[3] = 0.2f;
                frameLength[4] = 0.2f;
                break;

            case (AnimationType.HURT):
                animationFrameCount = (int)(AnimationFrameCountType.ONE);
                frameLength = new float[animationFrameCount];
                for (int i = 0; i < animationFrameCount; ++i) {
                    frameLength[i] = 0.8f;
                }

                break;

            case (AnimationType.IDLE):
                animationFrameCount = (int)AnimationFrameCountType.TWO;
                frameLength = new float[animationFrameCount];
                for (int i = 0; i < animationFrameCount; ++i) {
                    frameLength[i] = 0.625f;
                }


                break;

            case (AnimationType.LOSE):
                animationFrameCount = (int)(AnimationFrameCountType.ONE);
                frameLength = new float[animationFrameCount];
                for (int i = 0; i < animationFrameCount; ++i) {
                    frameLength[i] = 0.5f;
                }

                break;

            case (AnimationType.WALK):
                animationFrameCount = (int)AnimationFrameCountType.EIGHT;
                frameLength = new float[animationFrameCount];
                for (int i = 0; i < animationFrameCount; ++i) {
                    frameLength[i] = 0.1f;
                }
                break;

            case (AnimationType.WIN):
                // The victory hook runs before the WIN frame data is set, on every switch into
                // WIN.
                OnStagVictory();
                animationFrameCount = (int)AnimationFrameCountType.TWO;
                frameLength = new float[animationFrameCount];
                for (int i = 0; i < animationFrameCount; ++i) {
                    frameLength[i] = 0.04f;
                }
                break;
        }

        // The new animation is stored before the frame reset, so the frame handler reads the new
        // column when it looks up the sprite.
        animation = newAnimation;
        AnimationFrame = 0;
        // The timer starts at the first frame's duration from the array just chosen
        // (animationFrame is 0 here).
        frameTimer = frameLength[animationFrame];
        loopAnimation = loop;
    }

    /// <summary>
    /// Plays the intro event chosen in LoadAudio, so LoadAudio must have run first; the opponent
    /// argument plays no part.
    /// </summary>
    public override void PlayIntro(Fighter opponent) {
        PlayEvent(intros[0]);
        ChangeAnimation(AnimationType.DISS, LoopType.HOLD);

    }

    /// <summary>
    /// Against any other fighter type the pick comes from the eight opponent-specific insults.
    /// Against another Stag it comes from the 12 mixed mirror lines, each pool with its own
    /// counter.
    /// </summary>
    public override void PlayInsult(Fighter opponent, bool isRetort) {
        int coin; 

        if (opponent.Type != FighterType.STAG)
        {
            //NORMAL INSULT GENERATION 
            // ===================================================================
            coin = Randomizer.RandomInt(0, DISS_STRING_COUNT - 1, insultCounts);

            PlayEvent(insultSounds[coin]);
            insultCounts[coin]++;
        }
        else
        {
            // MIRROR MATCH INSULT GENERATION
            // ===================================================================
            coin = Randomizer.RandomInt(0, MIRROR_COUNT - 1 , mirrorCounts);
            // mirrorCounts is assigned in Reset, so Reset must run before a mirror insult is
            // played.
            PlayEvent(mirrorSounds[coin]);
            mirrorCounts[coin]++;
            

        }
        ChangeAnimation(AnimationType.DISS, LoopType.HOLD);
    }

    /// <summary>
    /// Flubs use the same 15-line pool whoever the opponent is, weighted by flubCounts, and always
    /// end in the DISS animation.
    /// </summary>
    public override void PlayFlub(Fighter opponent, bool isRetort)
    {

        int coin = Randomizer.RandomInt(0, FLUB_SOUND_COUNT - 1, flubCounts);

        PlayVoice(flubSounds[coin]);
        flubCounts[coin]++;

        Debug.Log("Stag - Played flub " + coin);

        ChangeAnimation(AnimationType.DISS, LoopType.HOLD);
    }

    /// <summary>
    /// Hits under 40 damage produce no animation change and no sound. At 40 or more the one-shot
    /// HURT gesture and the damage event play.
    /// </summary>
    public override void PlayHurt(Fighter opponent, int damage) {
        if (damage >= 40)
        {
            ChangeAnimation(AnimationType.HURT, LoopType.GESTURE);
            PlayEvent(damageSounds);
        }
    }

    public override void PlayDefeat() {
        PlayEvent(defeatSound);
        base.PlayDefeat();

    }

    public override void PlayWinOutro(Fighter opponent) {

        int coin = Randomizer.RandomInt(0, OUTRO_WIN_SOUND - 1); 

        //Set a special dedicated outro on the last match of story mode
        if (orientation == Orientation.FACING_LEFT && GameState.Mode == GameMode.STORY_MODE && GameState.MatchNumber >= 4)
            coin = 0;
        
        PlayVoice(winSounds[coin]);

        ChangeAnimation(AnimationType.WIN, LoopType.LOOP);

    }

    /// <summary>
    /// Picks a random defeat line with no usage weighting and holds the single-frame LOSE
    /// animation.
    /// </summary>
    public override void PlayLoseOutro(Fighter opponent) {

        int coin = Randomizer.RandomInt(0, OUTRO_LOSE_SOUND - 1);
        PlayVoice(loseSounds[coin]);

        Debug.Log("Stag - Played Outro " + coin + " against " + opponent.Type.ToString() + " (Defeat)");
        ChangeAnimation(AnimationType.LOSE, LoopType.HOLD);
    }

    /// <summary>
    /// The counter goes up whether or not totalBeats is supported. For example, totalBeats 8 with
    /// selection 1 returns " DONKEY ".
    /// </summary>
    public override string GetDissString(Fighter opponent, int totalBeats) {
        int selection = Randomizer.RandomInt(0, DISS_STRING_COUNT - 1, dissStringCounts);

        dissStringCounts[selection]++;

        string slowDissString = "ERROR";

        // Any beat count other than 4, 8 or 16 returns "ERROR".
        switch (totalBeats) {
            case 4:
                return DISS_STRINGS[0, selection];
            case 8:
                return DISS_STRINGS[1, selection];
            case 16:

                // Against the three listed opponents, selection 5 is replaced by a fixed
                // 16-character text instead of the row-2 entry.
                if (selection == 5 && (opponent.Type == FighterType.SERGHEI || opponent.Type == FighterType.FULANA || opponent.Type == FighterType.TATSUFUMI))
                    slowDissString = "YOUDIRTYFOREIGNR";
                else
                    slowDissString = DISS_STRINGS[2, selection];
                break;
        }

        return slowDissString;
    }

    /// <summary>
    /// Setting this swaps the sheet reference held by the base. The frame handler separately reads
    /// altCostume to choose altRectangles.
    /// </summary>
    public override bool AltCostume {
        get { return altCostume; }
        set {
            altCostume = value;

            if (altCostume) {
                fighterSprite = stagAltSprite;
            } else {
                fighterSprite = stagSprite;
            }
        }
    }

    /// <summary>
    /// Always reports the fixed cell size, 110 by 150, whatever the costume or animation.
    /// </summary>
    public override Vector2 Dimensions {
        get { return new Vector2(CELL_WIDTH, CELL_HEIGHT); }
    }

    /// <summary>
    /// The row is AnimationFrame, plus 5 when facing left, and the column is the animation's
    /// integer value. For example, facing left on frame 1 of column 3 gives row 6, which holds
    /// sheet sprite 15.
    /// </summary>
    private void Stag_onAnimationFrameChanged(int frame) {

        //Uses the second half of the sprite sequence if the character is facing left
        if (orientation == Orientation.FACING_RIGHT) {

            //Stag's sprites edit depending on whether he has an alt costume
            if (!altCostume) {
                CurrentSprite = spriteRectangles[AnimationFrame, (int)animation];
            } else {
                CurrentSprite = altRectangles[AnimationFrame, (int)animation];
            }

        } else
        {
            //Stag's sprites edit depending on whether he has an alt costume
            if (!altCostume) {
                CurrentSprite = spriteRectangles[AnimationFrame + 5, (int)animation];
            } else {
                CurrentSprite = altRectangles[AnimationFrame + 5, (int)animation];
            }
        }
    }

    /// <summary>
    /// Adds nothing of its own; stopping the quote is left entirely to the base class.
    /// </summary>
    public override void HaltCurrentQuote()
    {
        base.HaltCurrentQuote();
    }
}
