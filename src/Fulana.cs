/*
 * Defines the Fulana fighter. LoadContent fills static sprite grids and voice event paths once,
 * and must run before any instance is built. Each instance then creates its FMOD event instances
 * through Initialize, which runs LoadAudio, Reset and the base initializer in that order.
 * ChangeAnimation sets a frame-length table that Update walks with a countdown timer, and the
 * frame-changed handler maps frame, facing and costume to a cell of the sprite grid. Intro, insult
 * and flub playback pick lines at random and enter the held DISS animation; several play-count
 * arrays are static, so every Fulana instance shares them, including both sides of a mirror match.
 */
using UnityEngine;
public class Fulana : Fighter
{
    /// <summary>
    /// Passes the static normal sprite array to the base, so LoadContent must have run first or the
    /// base receives null. The cell size and an 8-unit nudge in the facing direction are set here;
    /// Reset reapplies the same nudge.
    /// </summary>
    public Fulana(Fighter.Orientation initialOrientation) : base(Fighter.FighterType.FULANA, Fulana.fulanaSprite, initialOrientation)
    {
        this.cellWidth = Fulana.CELL_WIDTH;
        this.cellHeight = Fulana.CELL_HEIGHT;
        if (base.orientation == Fighter.Orientation.FACING_RIGHT)
        {
            this.position.x = this.position.x + 8f;
        }
        else
        {
            this.position.x = this.position.x - 8f;
        }
        // Every frame change goes through this handler, which turns the frame into a sprite-grid
        // lookup.
        this.onAnimationFrameChanged += this.Fulana_onAnimationFrameChanged;
        // Only the left-facing Fulana in versus mode gets 0.9; story play and the right-facing
        // side get 1.05.
        if (GameState.Mode == GameMode.VERSUS_MODE && initialOrientation == Fighter.Orientation.FACING_LEFT)
        {
            this.defenseMod = 0.9f;
        }
        else
        {
            this.defenseMod = 1.05f;
        }
    }

    /// <summary>
    /// Splits the flat sprite sheets, taken in load order, into grids of [frame row, animation
    /// column], the column being what the frame handler reads as (int)animation. Right-facing
    /// frames start at row 0 and left-facing ones at row 7, matching the +7 the handler adds when
    /// facing left. Both costumes use the same layout.
    /// </summary>
    public static void LoadContent()
    {
        Fulana.dissStringCounts = new int[Fulana.DISS_STRING_COUNT];
        Fulana.fulanaSprite = Resources.LoadAll<Sprite>("Fighters/Fulana");
        Fulana.fulanaAltSprite = Resources.LoadAll<Sprite>("Fighters/Fulana Alt");
        Fulana.spriteRectangles = new Sprite[15, 6];
        Fulana.altRectangles = new Sprite[15, 6];
        // Sheet cells 0 to 13 fill rows 0 to 13 of column 1: seven right-facing frames, then seven
        // left-facing.
        for (int i = 0; i < 14; i++)
        {
            Fulana.spriteRectangles[i, 1] = Fulana.fulanaSprite[i];
            Fulana.altRectangles[i, 1] = Fulana.fulanaAltSprite[i];
        }
        // Cells 14 and 15 go to rows 0 and 7 of column 2, one frame per facing.
        for (int i = 14; i < 16; i++)
        {
            int row = i - 14;
            if (row > 0)
            {
                row += 6;
            }
            Fulana.spriteRectangles[row, 2] = Fulana.fulanaSprite[i];
            Fulana.altRectangles[row, 2] = Fulana.fulanaAltSprite[i];
        }
        // Cells 16 to 23 give rows 0 to 3, then rows 7 to 10 after the +3 shift; for example, cell
        // 20 gives row 4, shifted to 7.
        for (int i = 16; i < 24; i++)
        {
            int row = i - 16;
            if (row > 3)
            {
                row += 3;
            }
            Fulana.spriteRectangles[row, 3] = Fulana.fulanaSprite[i];
            Fulana.altRectangles[row, 3] = Fulana.fulanaAltSprite[i];
        }
        // Eleven cells fill rows 0 to 10 of column 4 as a single set with no left-facing block.
        for (int i = 24; i < 35; i++)
        {
            int row = i - 24;
            Fulana.spriteRectangles[row, 4] = Fulana.fulanaSprite[i];
            Fulana.altRectangles[row, 4] = Fulana.fulanaAltSprite[i];
        }
        // Same split as column 3: cells 35 to 38 give rows 0 to 3 and cells 39 to 42 give rows 7
        // to 10.
        for (int i = 35; i < 43; i++)
        {
            int row = i - 35;
            if (row > 3)
            {
                row += 3;
            }
            Fulana.spriteRectangles[row, 5] = Fulana.fulanaSprite[i];
            Fulana.altRectangles[row, 5] = Fulana.fulanaAltSprite[i];
        }
        // Row 0 gets four takes and rows 1 and 2 get three, so slot 3 of those two rows stays
        // null; PlayWinOutro picks its take range after the row to match.
        Fulana.victorySounds = new string[3, 4];
        for (int i = 0; i < 4; i++)
        {
            Fulana.victorySounds[0, i] = "event:/Fighters/Fulana/Outro/1." + (i + 1);
        }
        for (int i = 0; i < 3; i++)
        {
            Fulana.victorySounds[1, i] = "event:/Fighters/Fulana/Outro/2." + (i + 1);
        }
        for (int i = 0; i < 3; i++)
        {
            Fulana.victorySounds[2, i] = "event:/Fighters/Fulana/Outro/3." + (i + 1);
        }
        // introDietrich and victorySounds are sized here, while the other intro arrays are
        // allocated by their field initializers.
        Fulana.introDietrich = new string[Fulana.INTRO_DIETRICH_TAKES];
        for (int i = 0; i < Fulana.INTRO_DIETRICH_TAKES; i++)
        {
            Fulana.introDietrich[i] = "event:/Fighters/Fulana/Intro/Dietrich/Dietrich" + i;
        }
        for (int i = 0; i < 3; i++)
        {
            Fulana.introChildren[0, i] = "event:/Fighters/Fulana/Intro/FumiBunny/Fulana_OSFumiBunny1." + (i + 1);
        }
        for (int i = 0; i < 3; i++)
        {
            Fulana.introChildren[1, i] = "event:/Fighters/Fulana/Intro/FumiBunny/Fulana_OSFumiBunny2." + (i + 1);
        }
        for (int i = 0; i < 3; i++)
        {
            Fulana.introSerghei[i] = "event:/Fighters/Fulana/Intro/Serghei/Fulana_OSSerghei1." + (i + 1);
        }
        // Seven general intros with three takes each, named with one-based numbers; for example,
        // [2,0] gets Fulana_OSGeneral3.1.
        for (int i = 0; i < 7; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                Fulana.introGeneral[i, j] = "event:/Fighters/Fulana/Intro/General/Fulana_OSGeneral" + (i + 1) + "." + (j + 1);
            }
        }
    }

    /// <summary>
    /// Audio is loaded before Reset, and the base Initialize runs last.
    /// </summary>
    public override void Initialize()
    {
        this.LoadAudio();
        this.Reset();
        base.Initialize();
    }

    public override void ShutDown()
    {
        base.ShutDown();
    }

    /// <summary>
    /// Builds the insult event instances for the current opponent, which is whichever player slot
    /// is not this fighter, and registers them in events. Because LoadAudio calls it on every run,
    /// the instances and the static insultCounts are replaced each time.
    /// </summary>
    public override void LoadInsults()
    {
        // insultCounts is static, so this fresh array clears insult history for every Fulana
        // instance.
        Fulana.insultCounts = new int[8];
        this.insultSounds = new FMOD.Studio.EventInstance[8];
        Fighter fighter = GameState.PlayerTwo;
        if (GameState.PlayerTwo == this)
        {
            fighter = GameState.PlayerOne;
        }
        switch (fighter.Type)
        {
            case Fighter.FighterType.SERGHEI:
                {
                    for (int i = 0; i < 8; i++)
                    {
                        this.insultSounds[i] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Fulana/Battle/VsSerghei" + (i + 1));
                        // Timeline markers in each event call back into quoteEvent; every voice
                        // instance in this class is set up the same way.
                        this.insultSounds[i].setCallback(this.quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                    }
                }
                break;
            case Fighter.FighterType.DTRICK:
                {
                    for (int i = 0; i < 8; i++)
                    {
                        this.insultSounds[i] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Fulana/Battle/VsDietrich" + (i + 1));
                        this.insultSounds[i].setCallback(this.quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                    }
                }
                break;
            case Fighter.FighterType.BUNNY:
                {
                    for (int i = 0; i < 8; i++)
                    {
                        this.insultSounds[i] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Fulana/Battle/VsBunny" + (i + 1));
                        this.insultSounds[i].setCallback(this.quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                    }
                }
                break;
            case Fighter.FighterType.TATSUFUMI:
                {
                    for (int i = 0; i < 8; i++)
                    {
                        this.insultSounds[i] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Fulana/Battle/VsFumi" + (i + 1));
                        this.insultSounds[i].setCallback(this.quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                    }
                }
                break;
            case Fighter.FighterType.STAG:
                {
                    for (int i = 0; i < 8; i++)
                    {
                        this.insultSounds[i] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Fulana/Battle/VsBStag" + (i + 1));
                        this.insultSounds[i].setCallback(this.quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                    }
                }
                break;
            // Against another Fulana, insultSounds is left as allocated, and a twelve-line mirror
            // set is built from other matchups' event paths instead.
            case Fighter.FighterType.FULANA:
                {
                    // mirrorIntro and mirrorCounts live on Fighter, so both Fulanas in a mirror
                    // match share them; -1 means no intro has been chosen yet.
                    Fighter.mirrorIntro = -1;
                    Fighter.mirrorCounts = new int[Fulana.MIRROR_COUNT];
                    int index = 0;
                    this.mirrorSounds[index++] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Fulana/Battle/VsFumi4");
                    this.mirrorSounds[index++] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Fulana/Battle/VsFumi5");
                    this.mirrorSounds[index++] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Fulana/Battle/VsFumi7");
                    this.mirrorSounds[index++] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Fulana/Battle/VsDietrich3");
                    this.mirrorSounds[index++] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Fulana/Battle/VsDietrich4");
                    this.mirrorSounds[index++] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Fulana/Battle/VsDietrich6");
                    this.mirrorSounds[index++] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Fulana/Battle/VsDietrich7");
                    this.mirrorSounds[index++] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Fulana/Battle/VsBunny3");
                    this.mirrorSounds[index++] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Fulana/Battle/VsBunny5");
                    this.mirrorSounds[index++] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Fulana/Battle/VsBunny6");
                    this.mirrorSounds[index++] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Fulana/Battle/VsDietrich1");
                    this.mirrorSounds[index++] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Fulana/Battle/VsDietrich2");
                    foreach (FMOD.Studio.EventInstance eventInstance in this.mirrorSounds)
                    {
                        eventInstance.setCallback(this.quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                    }
                    this.events.Add(this.mirrorSounds);
                }
                break;
        }
        // Only the set built for this opponent is registered in events.
        if (fighter.Type != Fighter.FighterType.FULANA)
        {
            this.events.Add(this.insultSounds);
        }
    }

    /// <summary>
    /// The FMOD bank loads once per process through the static flag. Insults are rebuilt on every
    /// call because the opponent can change. Damage, defeat and flub instances are created only on
    /// this instance's first call, guarded by audioLoaded.
    /// </summary>
    public override void LoadAudio()
    {
        base.LoadAudio();
        if (!Fulana.loadedBank)
        {
            Debug.Log("Fulana's bank wasn't loaded");
            FMODUnity.RuntimeManager.LoadBank("Fulana", false);
            Fulana.loadedBank = true;
        }
        this.LoadInsults();
        if (!this.audioLoaded)
        {
            this.damageCounts = new int[Fulana.DAMAGE_SOUND_COUNT];
            this.damageSounds = new FMOD.Studio.EventInstance[Fulana.DAMAGE_SOUND_COUNT];
            for (int i = 0; i < Fulana.DAMAGE_SOUND_COUNT; i++)
            {
                this.damageSounds[i] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Fulana/Damage/Referenced/" + i);
                this.damageSounds[i].setCallback(this.quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
            }
            this.events.Add(this.damageSounds);
            this.defeatSound = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Fulana/Damage/DefeatDamage");
            this.defeatSound.setCallback(this.quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
            // flubCounts is static, so this also clears flub history for other Fulana instances.
            Fulana.flubCounts = new int[Fulana.FLUB_SOUND_COUNT];
            this.flubSounds = new FMOD.Studio.EventInstance[Fulana.FLUB_SOUND_COUNT];
            for (int i = 0; i < Fulana.FLUB_SOUND_COUNT; i++)
            {
                this.flubSounds[i] = FMODUnity.RuntimeManager.CreateInstance("event:/Fighters/Fulana/Flub/" + i);
                this.flubSounds[i].setCallback(this.quoteEvent, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
            }
            this.events.Add(this.flubSounds);
            this.audioLoaded = true;
        }
    }

    public override void ReleaseContent()
    {
        base.ReleaseContent();
    }

    /// <summary>
    /// Counts the timer down by frame time and advances one frame for each elapsed frame length, so
    /// a long frame time can step several frames in one call.
    /// </summary>
    public override void Update()
    {
        this.frameTimer -= Time.deltaTime;
        while (this.frameTimer < 0f)
        {
            base.AnimationFrame++;
            // Past the last frame, LOOP wraps to frame 0, GESTURE falls back to a looping IDLE,
            // and any other loop type, such as HOLD, parks on the last frame.
            if (base.AnimationFrame >= this.animationFrameCount)
            {
                if (this.loopAnimation == Fighter.LoopType.LOOP)
                {
                    base.AnimationFrame = 0;
                    if (base.AnimationFrame < 0)
                    {
                        this.frameTimer += this.frameLength[base.AnimationFrame + 4];
                    }
                    else
                    {
                        this.frameTimer += this.frameLength[base.AnimationFrame];
                    }
                }
                else if (this.loopAnimation == Fighter.LoopType.GESTURE)
                {
                    this.ChangeAnimation(Fighter.AnimationType.IDLE, Fighter.LoopType.LOOP);
                }
                else
                {
                    // The huge timer stops the while loop from advancing again until
                    // ChangeAnimation sets a new one.
                    this.frameTimer = 100000f;
                    base.AnimationFrame = this.animationFrameCount - 1;
                }
            }
            else if (base.AnimationFrame < 0)
            {
                this.frameTimer += this.frameLength[base.AnimationFrame + 4];
            }
            else
            {
                this.frameTimer += this.frameLength[base.AnimationFrame];
            }
        }
        // A timed portrait emotion reverts to NEUTRAL once its time runs out; a value of zero or
        // less means no timer is running.
        if (this.emotionTimeLeft > 0f)
        {
            this.emotionTimeLeft -= Time.deltaTime;
            if (this.emotionTimeLeft <= 0f)
            {
                this.emotion = Fighter.PortraitEmotion.NEUTRAL;
            }
        }
    }

    /// <summary>
    /// Clears the play counts, three of them static and shared, before the base reset, then
    /// reapplies the facing nudge the constructor also makes.
    /// </summary>
    public override void Reset()
    {
        Fulana.flubCounts = new int[Fulana.FLUB_SOUND_COUNT];
        this.damageCounts = new int[Fulana.DAMAGE_SOUND_COUNT];
        Fulana.otherCounts = new int[Fulana.OTHER_SOUND_COUNT];
        Fulana.dissStringCounts = new int[Fulana.DISS_STRING_COUNT];
        base.Reset();
        if (base.orientation == Fighter.Orientation.FACING_RIGHT)
        {
            this.position.x = this.position.x + 8f;
        }
        else
        {
            this.position.x = this.position.x - 8f;
        }
    }

    public override void ChangeAnimation(Fighter.AnimationType newAnimation, Fighter.LoopType loop)
    {
        // Entering or leaving DISS calls OnFulanaDiss with true or false; changing from DISS to
        // DISS calls neither.
        if (newAnimation == Fighter.AnimationType.DISS && this.animation != Fighter.AnimationType.DISS)
        {
            this.OnFulanaDiss(true);
        }
        else if (this.animation == Fighter.AnimationType.DISS && newAnimation != Fighter.AnimationType.DISS)
        {
            this.OnFulanaDiss(false);
        }
        // Each case sets the frame count and per-frame lengths in seconds; an animation with no
        // case here keeps the previous table.
        switch (newAnimation)
        {
            case Fighter.AnimationType.WALK:
                this.animationFrameCount = 7;
                this.frameLength = new float[this.animationFrameCount];
                for (int i = 0; i < this.animationFrameCount; i++)
                {
                    this.frameLength[i] = 0.1f;
                }
                break;
            case Fighter.AnimationType.IDLE:
                this.animationFrameCount = 4;
                this.frameLength = new float[this.animationFrameCount];
                for (int i = 0; i < this.animationFrameCount; i++)
                {
                    this.frameLength[i] = 0.2f;
                }
                break;
            case Fighter.AnimationType.DISS:
                this.animationFrameCount = 7;
                this.frameLength = new float[this.animationFrameCount];
                this.frameLength[0] = 0.1f;
                this.frameLength[1] = 0.1f;
                this.frameLength[2] = 0.1f;
                this.frameLength[3] = 0.3f;
                this.frameLength[4] = 0.2f;
                this.frameLength[5] = 0.2f;
                this.frameLength[6] = 0.2f;
                break;
            case Fighter.AnimationType.HURT:
                this.animationFrameCount = 1;
                this.frameLength = new float[this.animationFrameCount];
                for (int i = 0; i < this.animationFrameCount; i++)
                {
                    this.frameLength[i] = 0.8f;
                }
                break;
            case Fighter.AnimationType.LOSE:
                this.animationFrameCount = 4;
                this.frameLength = new float[this.animationFrameCount];
                for (int i = 0; i < this.animationFrameCount; i++)
                {
                    this.frameLength[i] = 0.1f;
                }
                break;
            case Fighter.AnimationType.WIN:
                // WIN frames are drawn from the unshifted rows even when facing left, and the
                // left-facing Fulana moves 32 units right at the same moment.
                if (base.orientation == Fighter.Orientation.FACING_LEFT)
                {
                    this.position.x = this.position.x + 32f;
                }
                this.animationFrameCount = 11;
                this.frameLength = new float[this.animationFrameCount];
                for (int i = 0; i < this.animationFrameCount; i++)
                {
                    this.frameLength[i] = 0.14f;
                }
                break;
        }
        this.animation = newAnimation;
        base.AnimationFrame = 0;
        // The timer starts from frame 0's length before DISS moves to -4. DISS then steps through
        // -4 to -1, drawing rows 0 to 3, and then 0 to 6, so its first four cells show twice
        // before HOLD parks on frame 6.
        this.frameTimer = this.frameLength[base.AnimationFrame];
        this.loopAnimation = loop;
        if (this.animation == Fighter.AnimationType.DISS)
        {
            base.AnimationFrame = -4;
        }
    }

    /// <summary>
    /// Picks a matchup intro when one exists and a coin toss allows it, otherwise a general one,
    /// then starts the held DISS animation and plays the voice event.
    /// </summary>
    public override void PlayIntro(Fighter opponent)
    {
        string eventName = string.Empty;
        // The coin is drawn only for Tatsufumi or Bunny; a lost toss falls through to the general
        // intros, because no later branch matches those types.
        if ((opponent.Type == Fighter.FighterType.TATSUFUMI || opponent.Type == Fighter.FighterType.BUNNY) && Randomizer.RandomInt(0, 1) == 0)
        {
            int row = Randomizer.RandomInt(0, 1);
            int take = Randomizer.RandomInt(0, 2);
            eventName = Fulana.introChildren[row, take];
        }
        else if (opponent.Type == Fighter.FighterType.DTRICK && (GameState.Mode == GameMode.VERSUS_MODE || Randomizer.RandomInt(0, 1) == 0))
        {
            int take = Randomizer.RandomInt(0, 2);
            eventName = Fulana.introDietrich[take];
        }
        else if (opponent.Type == Fighter.FighterType.SERGHEI && Randomizer.RandomInt(0, 1) == 0)
        {
            int take = Randomizer.RandomInt(0, 2);
            eventName = Fulana.introSerghei[take];
        }
        else
        {
            int intro = Randomizer.RandomInt(0, 6);
            int take = Randomizer.RandomInt(0, 2);
            // In a mirror match, the shared mirrorIntro keeps the two Fulanas apart. A draw that
            // differs overwrites it. A draw that matches rerolls among intros 4 to 6 until it
            // differs; for example, if intro 5 is stored, the second Fulana ends on 4 or 6.
            if (opponent.Type == Fighter.FighterType.FULANA)
            {
                if (intro == Fighter.mirrorIntro)
                {
                    while (intro == Fighter.mirrorIntro)
                    {
                        intro = Randomizer.RandomInt(4, 6);
                    }
                }
                else
                {
                    Fighter.mirrorIntro = intro;
                }
            }
            eventName = Fulana.introGeneral[intro, take];
        }
        this.ChangeAnimation(Fighter.AnimationType.DISS, Fighter.LoopType.HOLD);
        base.PlayVoice(eventName);
    }

    /// <summary>
    /// Draws an insult index from a range set by the opponent and by whether this is a retort. It
    /// plays and counts that line, enters held DISS, and posts a subtitle keyed by the same index.
    /// </summary>
    public override void PlayInsult(Fighter opponent, bool isRetort)
    {
        int insult;
        // Openers use part of the eight-line set, 0 to 6 against Serghei and 0 to 4 against
        // Dietrich; retorts and other opponents draw from 0 to 7.
        if (opponent.Type == Fighter.FighterType.SERGHEI && !isRetort)
        {
            insult = Randomizer.RandomInt(0, 6, Fulana.insultCounts);
        }
        else if (opponent.Type == Fighter.FighterType.DTRICK && !isRetort)
        {
            insult = Randomizer.RandomInt(0, 4, Fulana.insultCounts);
        }
        else if (opponent.Type == Fighter.FighterType.FULANA && !isRetort)
        {
            insult = Randomizer.RandomInt(0, 9, Fighter.mirrorCounts);
        }
        else if (opponent.Type == Fighter.FighterType.FULANA)
        {
            insult = Randomizer.RandomInt(0, Fulana.MIRROR_COUNT - 1, Fighter.mirrorCounts);
        }
        else
        {
            insult = Randomizer.RandomInt(0, 7, Fulana.insultCounts);
        }
        switch (opponent.Type)
        {
            case Fighter.FighterType.FULANA:
                base.PlayEvent(this.mirrorSounds[insult]);
                break;
            default:
                base.PlayEvent(this.insultSounds[insult]);
                break;
        }
        // The count goes to the same array the index was drawn with, so later draws see it.
        if (opponent.Type != Fighter.FighterType.FULANA)
        {
            Fulana.insultCounts[insult]++;
        }
        else
        {
            Fighter.mirrorCounts[insult]++;
        }
        Debug.Log("Fulana - Played Insult " + insult + " against " + opponent.Type);
        this.ChangeAnimation(Fighter.AnimationType.DISS, Fighter.LoopType.HOLD);
        new Subtitle(Fighter.FighterType.FULANA, LineType.INSULT, insult, opponent.Type);

    }

    /// <summary>
    /// Openers draw flubs 0 to 2 and retorts 0 to 3, so retorts widen the range by one. The static
    /// count is shared across Fulana instances.
    /// </summary>
    public override void PlayFlub(Fighter opponent, bool isRetort)
    {
        int flub;
        if (!isRetort)
        {
            flub = Randomizer.RandomInt(0, 2, Fulana.flubCounts);
        }
        else
        {
            flub = Randomizer.RandomInt(0, 3, Fulana.flubCounts);
        }
        base.PlayEvent(this.flubSounds[flub]);
        Fulana.flubCounts[flub]++;
        Debug.Log("Fulana - Played Flub " + flub);
        this.ChangeAnimation(Fighter.AnimationType.DISS, Fighter.LoopType.HOLD);
    }

    /// <summary>
    /// Hits under 40 damage change neither animation nor audio. Heavier ones play the one-frame
    /// HURT as a GESTURE, which Update turns back into IDLE after 0.8 seconds, along with a counted
    /// line from the nine damage sounds.
    /// </summary>
    public override void PlayHurt(Fighter opponent, int damage)
    {
        if (damage >= 40)
        {
            this.ChangeAnimation(Fighter.AnimationType.HURT, Fighter.LoopType.GESTURE);
            int index = Randomizer.RandomInt(0, Fulana.DAMAGE_SOUND_COUNT - 1, this.damageCounts);
            base.PlayEvent(this.damageSounds[index]);
            this.damageCounts[index]++;
        }
    }

    public override void PlayDefeat()
    {
        // The defeat line starts before the base defeat handling runs.
        base.PlayEvent(this.defeatSound);
        base.PlayDefeat();
    }

    public override void PlayWinOutro(Fighter opponent)
    {
        // Row 0 has four takes and rows 1 and 2 have three, so the take range is chosen after the
        // row; the WIN animation then loops.
        int row = Randomizer.RandomInt(0, 2);
        int take = 0;
        if (row > 0)
        {
            take = Randomizer.RandomInt(0, 2);
        }
        else
        {
            take = Randomizer.RandomInt(0, 3);
        }
        base.PlayVoice(Fulana.victorySounds[row, take]);
        this.ChangeAnimation(Fighter.AnimationType.WIN, Fighter.LoopType.LOOP);
    }

    public override void PlayLoseOutro(Fighter opponent)
    {
        int coin = Randomizer.RandomInt(0, 1);
        if (coin == 0)
        {
            base.PlayVoice("event:/Fighters/Fulana/Outro/Fulana_Defeat1.1");
        }
        else
        {
            base.PlayVoice("event:/Fighters/Fulana/Outro/Fulana_Defeat2.1");
        }
        // LOSE is held, so it stops on its fourth frame.
        this.ChangeAnimation(Fighter.AnimationType.LOSE, Fighter.LoopType.HOLD);
    }

    /// <summary>
    /// Picks and counts one of eight entries before looking at the beat count. Each row's strings
    /// are exactly as long as its beat count, 4, 8 or 16 characters, with spaces included.
    /// </summary>
    public override string GetDissString(Fighter opponent, int totalBeats)
    {
        int index = Randomizer.RandomInt(0, Fulana.DISS_STRING_COUNT - 1, Fulana.dissStringCounts);
        Fulana.dissStringCounts[index]++;
        if (totalBeats == 4)
        {
            // Against Bunny, one entry per row is swapped for a replacement of the same length:
            // index 1 for four beats, and index 0 for eight and sixteen.
            if (index == 1 && opponent.Type == Fighter.FighterType.BUNNY)
            {
                return "FEA ";
            }
            return Fulana.DISS_STRINGS[0, index];
        }
        else if (totalBeats == 8)
        {
            if (index == 0 && opponent.Type == Fighter.FighterType.BUNNY)
            {
                return "ESTUPIDA";
            }
            return Fulana.DISS_STRINGS[1, index];
        }
        else
        {
            if (totalBeats == 16)
            {
                if (index == 0 && opponent.Type == Fighter.FighterType.BUNNY)
                {
                    return " FOLLATE UN PEZ ";
                }
                return Fulana.DISS_STRINGS[2, index];
            }
            // Any beat count other than 4, 8 or 16 gets this fallback, even though the index was
            // already counted.
            return "ERROR";
        }
    }

    public override bool AltCostume
    {
        get
        {
            return this.altCostume;
        }
        // Swaps the base sprite array; frame lookups read altCostume on their own to choose
        // between the two grids.
        set
        {
            this.altCostume = value;
            if (this.altCostume)
            {
                base.fighterSprite = Fulana.fulanaAltSprite;
            }
            else
            {
                base.fighterSprite = Fulana.fulanaSprite;
            }
        }
    }

    public override Vector2 Dimensions
    {
        get
        {
            // Matches the 128 by 150 cell size set in the constructor.
            return new Vector2(Fulana.CELL_WIDTH, Fulana.CELL_HEIGHT);
        }
    }

    /// <summary>
    /// Maps the frame to a grid row: 4 is added for DISS's negative lead-in, and 7 for left-facing,
    /// except in WIN. For example, left-facing DISS frame -2 reads row -2 + 7 + 4 = 9. The column
    /// is the animation's enum value.
    /// </summary>
    private void Fulana_onAnimationFrameChanged(int frame)
    {
        if (base.orientation == Fighter.Orientation.FACING_RIGHT || this.animation == Fighter.AnimationType.WIN)
        {
            if (base.animationFrame < 0)
            {
                if (this.altCostume)
                {
                    this.CurrentSprite = Fulana.altRectangles[base.AnimationFrame + 4, (int)this.animation];
                }
                else
                {
                    this.CurrentSprite = Fulana.spriteRectangles[base.AnimationFrame + 4, (int)this.animation];
                }
            }
            else if (this.altCostume)
            {
                this.CurrentSprite = Fulana.altRectangles[base.AnimationFrame, (int)this.animation];
            }
            else
            {
                this.CurrentSprite = Fulana.spriteRectangles[base.AnimationFrame, (int)this.animation];
            }
        }
        else if (base.animationFrame < 0)
        {
            if (this.altCostume)
            {
                this.CurrentSprite = Fulana.altRectangles[base.AnimationFrame + 7 + 4, (int)this.animation];
            }
            else
            {
                this.CurrentSprite = Fulana.spriteRectangles[base.AnimationFrame + 7 + 4, (int)this.animation];
            }
        }
        else if (this.altCostume)
        {
            this.CurrentSprite = Fulana.altRectangles[base.AnimationFrame + 7, (int)this.animation];
        }
        else
        {
            this.CurrentSprite = Fulana.spriteRectangles[base.AnimationFrame + 7, (int)this.animation];
        }
    }

    public override void HaltCurrentQuote()
    {
        base.HaltCurrentQuote();
    }




    /// <summary>
    /// Static, so the bank loads once for all Fulana instances in the process.
    /// </summary>
    public static bool loadedBank = false;

    /// <summary>
    /// Rows are for 4, 8 and 16 beats, and each entry is exactly that many characters long, padded
    /// with spaces.
    /// </summary>
    private static readonly string[,] DISS_STRINGS = new string[,]
    {
            {
                "BOOR",
                " FEO",
                "RUBE",
                "SCUM",
                "CUR ",
                "MONO",
                "FLEA",
                "TINY"
            },
            {
                "ESTUPIDO",
                "IDIOTA  ",
                "IMPOTENT",
                " ANIMAL ",
                " MONGREL",
                "MEAPILAS",
                "ABNORMAL",
                "CELIBATE"
            },
            {
                "PINTSIZE MANHOOD",
                " VETE A   MIERDA",
                " FILTHY  WRETCH ",
                "WORSHIP ME  PEON",
                "YOU HAVENO CLASS",
                "POR K NOTECALLAS",
                "ABSOLUTE FAILURE",
                "U CANNOT SATISFY"
            }
    };

    private const int CELL_WIDTH = 128;

    private const int CELL_HEIGHT = 150;

    /// <summary>
    /// Flat sheets in load order, which LoadContent splits into the 15 by 6 grids below; AltCostume
    /// chooses which sheet the base holds.
    /// </summary>
    private static Sprite[] fulanaSprite = null;

    private static Sprite[] fulanaAltSprite = null;

    private static Sprite[,] spriteRectangles = null;

    private static Sprite[,] altRectangles = null;

    private const int FLUB_SOUND_COUNT = 4;

    [FMODUnity.EventRef]
    private static string[,] introChildren = new string[2, 3];

    private const int INTRO_BUNNY_OR_TATSUFUMI = 0;

    private const int INTRO_DIETRICH_TAKES = 3;

    [FMODUnity.EventRef]
    private static string[] introDietrich = null;

    private const int INTRO_CONVERSATION_DTRICK = 2;

    [FMODUnity.EventRef]
    private static string[] introSerghei = new string[3];

    private const int INTRO_CONVERSATION_SERGEY = 3;

    [FMODUnity.EventRef]
    private static string[,] introGeneral = new string[7, 3];

    private const int INTRO_GENERIC_SOUND = 4;

    private const int INTRO_SOUND_COUNT = 11;

    private const int OUTRO_GENERIC_WIN_SOUND = 0;

    private const int OUTRO_LOSE_SOUND = 5;

    private const int OUTRO_SOUND_COUNT = 7;

    private const int OTHER_PFFT_SOUND = 0;

    private const int OTHER_HURT_SOUND = 3;

    private const int OTHER_SOUND_COUNT = 6;

    private const int DAMAGE_SOUND_COUNT = 9;

    private const int MIRROR_SOUNDS = 12;

    private const int MIRROR_COUNT = 12;

    private const int DISS_STRING_COUNT = 8;

    /// <summary>
    /// Play counts are passed to Randomizer and incremented after each pick. Static arrays are
    /// shared by all Fulana instances, while damageCounts is per instance.
    /// </summary>
    private static int[] flubCounts = null;

    private int[] damageCounts = null;

    private static int[] insultCounts = null;

    private static int[] otherCounts = null;

    private static int[] dissStringCounts = null;

    private FMOD.Studio.EventInstance[] flubSounds = new FMOD.Studio.EventInstance[Fulana.FLUB_SOUND_COUNT];

    private FMOD.Studio.EventInstance[] damageSounds = null;

    /// <summary>
    /// LoadInsults replaces this array on each call.
    /// </summary>
    private FMOD.Studio.EventInstance[] insultSounds = new FMOD.Studio.EventInstance[8];

    /// <summary>
    /// Twelve entries, matching the twelve event paths LoadInsults writes for a mirror match.
    /// </summary>
    private FMOD.Studio.EventInstance[] mirrorSounds = new FMOD.Studio.EventInstance[Fulana.MIRROR_SOUNDS];

    private const int VICTORY_SOUNDS_COUNT = 3;

    private const int VICTORY_TAKES_COUNT = 3;

    private const int VICTORY_LAUGH = 0;

    private const int VICTORY_GOOD_FOR_YOU = 1;

    private const int VICTORY_CHILDS_PLAY = 2;

    /// <summary>
    /// Indexed [outro, take] and allocated 3 by 4 in LoadContent.
    /// </summary>
    [FMODUnity.EventRef]
    private static string[,] victorySounds = null;
}
