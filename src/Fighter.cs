/*
 * Holds the shared state and behaviour of one battle fighter: animation frame timing, portrait
 * emotion, facing and start position, stat multipliers, and voice playback through FMOD Studio
 * event instances. Setters raise events so a view can redraw when the sprite, frame, emotion or
 * bling changes, while the view calls Update each frame to advance the timers. Starting a voice
 * line sets doneTalking false. A "DoneTalking" timeline marker, a halt or a failed play sets it
 * back and raises the static onBattleDoneTalking, which reaches every fighter subscribed through
 * Initialize. ShutDown undoes Initialize's subscription and frees loaded audio.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;


public class Fighter {
    /// <summary>
    /// INVALID is -1 and cannot index anything; BUNNY through STAG are 0 to 5 and index the
    /// six-entry name arrays below.
    /// </summary>
    public enum FighterType { INVALID = -1, BUNNY = 0, FULANA, SERGHEI, TATSUFUMI, DTRICK, STAG, EPI, JO };
    /// <summary>
    /// The fighter types as ints, for switch labels on grid positions.
    /// </summary>
    public const int BUNNY = (int)FighterType.BUNNY, FULANA = (int)FighterType.FULANA, SERGHEI = (int)FighterType.SERGHEI,
        TATSU = (int)FighterType.TATSUFUMI, D_TRICK = (int)FighterType.DTRICK, STAG = (int)FighterType.STAG;
    /// <summary>
    /// The three name arrays share one order matching FighterType from BUNNY (0) to STAG (5), so
    /// Name and FormalName index them with the cast type.
    /// </summary>
    public static readonly string[] FIGHTER_FORMAL_NAME = new string[] { "Bunny Williams", "Doña Fulana", "Serghei Ionescu", "Tatsufumi Kajikawa", "Dietrich Love", "BUCK STAG" };
    public static readonly string[] FIGHTER_NAME = new string[] { "Bunny", "Dª Fulana", "Serghei", "Tatsufumi", "Dietrich", "B. STAG" };
    public static readonly string[] FIGHTER_NAME_CAPS = new string[] { "BUNNY", "Dª FULANA", "SERGHEI", "TATSUFUMI", "DIETRICH", "B. STAG" };
    protected Vector2 position = new Vector2(0, 0);
    public enum AnimationType { WALK = 0, DISS, HURT, IDLE, WIN, LOSE }
    public enum LoopType { LOOP, HOLD, GESTURE }
    public enum PortraitEmotion { NEUTRAL = 0, EMBARRASSED, HAPPY, ANGRY }
    public enum Orientation { FACING_RIGHT = 0, FACING_LEFT }

    protected Sprite[] fighterSprite;

    protected bool altCostume = false;

    public const float DEFAULT_WALKING_SPEED = 150f;
    protected float walkingSpeed = DEFAULT_WALKING_SPEED;

    protected int cellWidth = 100;
    protected int cellHeight = 100;
    public const int INSULT_PER_TYPE = 8;
    public const int TYPE_COUNT = 6, ANIMATION_COUNT = 6, EMOTION_COUNT = 4;
    protected PortraitEmotion emotion;
    /// <summary>
    /// Seconds until Update returns the emotion to NEUTRAL; at 0 or below the current emotion stays
    /// until changed.
    /// </summary>
    protected float emotionTimeLeft = 0;

    protected Orientation orientation;

    protected FighterType fighterType;
    protected AnimationType animation = AnimationType.IDLE;
    protected int animationFrame;
    protected int animationFrameCount = 1;
    /// <summary>
    /// Seconds left on the current frame; Update subtracts frame time and advances while it is
    /// negative, so leftover time carries into the next frame.
    /// </summary>
    protected float frameTimer;
    /// <summary>
    /// Durations in seconds indexed by animation frame; it needs at least animationFrameCount
    /// entries because Update indexes it with AnimationFrame.
    /// </summary>
    protected float[] frameLength;
    protected LoopType loopAnimation;
    protected static int[] mirrorCounts;
    protected int currentBling = -1;
    /// <summary>
    /// False while a voice line plays; set true by the DoneTalking marker, SetDoneTalking,
    /// HaltCurrentQuote or a failed play.
    /// </summary>
    protected bool doneTalking = true;

    protected Sprite currentSprite;
    public event Action<PortraitEmotion> onEmotionChange;
    public event Action<int> onAnimationFrameChanged;
    public event Action<Sprite> onCurrentSpriteChanged;
    /// <summary>
    /// Static, so one broadcast reaches every fighter that subscribed in Initialize, not just the
    /// one whose line ended.
    /// </summary>
    public static event Action<bool> onBattleDoneTalking;
    protected Sprite currentBlingSprite;
    protected int blingFrame = 0;
    protected int blingFrameMax = 0;
    public event Action<int> onBlingFrameChanged;
    public event Action<Sprite, int, int> onCurrentBlingChanged;
    /// <summary>
    /// Voice instance started by PlayVoice; PlayVoice(string) releases the previous one before
    /// creating the next.
    /// </summary>
    protected FMOD.Studio.EventInstance currentQuote;
    protected FMOD.Studio.EVENT_CALLBACK introCallback;
    protected FMOD.Studio.EVENT_CALLBACK quoteEvent;
    protected FMOD.Studio.EventInstance introInstance;

    public int introSelection = -1;

    /// <summary>
    /// ReleaseContent frees audio only while this is true and clears it afterwards, so a second
    /// call does nothing.
    /// </summary>
    protected bool audioLoaded = false;

    public int defeatSelection = -1;

    protected FMOD.Studio.EventInstance defeatSound;

    /// <summary>
    /// Multipliers start at 1, the neutral value, and are read through Attack, Defense, Power and
    /// RetortAttack.
    /// </summary>
    protected float attackMod = 1, defenseMod = 1, retortMod = 1, powerFillMod = 1;
    public Vector2 Position { get { return position; } }
    public string Name { get { return FIGHTER_NAME[(int)fighterType]; } }
    public string FormalName { get { return FIGHTER_FORMAL_NAME[(int)fighterType]; } }
    public FighterType Type { get { return fighterType; } }
    public virtual bool AltCostume { get { return altCostume; } set { altCostume = value; } }
    /// <summary>
    /// Raises onEmotionChange on every assignment, including when the value is unchanged, unlike
    /// CurrentSprite.
    /// </summary>
    public PortraitEmotion Emotion {
        get { return emotion; }
        set {
            emotion = value;
            if (onEmotionChange != null) {
                onEmotionChange(emotion);
            }
        }
    }
    public AnimationType Animation { get { return animation; } }
    public bool DoneTalking { get { return doneTalking; } }

    /// <summary>
    /// Arrays of voice event instances; HaltCurrentQuote stops and ReleaseContent releases each
    /// non-null entry.
    /// </summary>
    protected List<FMOD.Studio.EventInstance[]> events = new List<FMOD.Studio.EventInstance[]>();



    /// <summary>
    /// Keeps SetDoneTalking from being added twice to the static event; Initialize sets it and
    /// ShutDown clears it.
    /// </summary>
    private bool doneTalkingSet = false;

    /// <summary>
    /// A right-facing fighter starts at x 170 and a left-facing one at x 470, both at y 462, then
    /// enters the idle loop.
    /// </summary>
    public Fighter(FighterType initialType, Sprite[] initialSprite, Orientation initialOrientation) {
        fighterSprite = initialSprite;
        fighterType = initialType;
        walkingSpeed = DEFAULT_WALKING_SPEED;
        orientation = initialOrientation;
        if (initialOrientation == Orientation.FACING_RIGHT)
            position = new Vector2(170f, 462f);
        else
            position = new Vector2(470f, 462f);
        ChangeAnimation(AnimationType.IDLE, LoopType.LOOP);

    }

    /// <summary>
    /// The setter raises onAnimationFrameChanged on each assignment, so Update's increment and wrap
    /// to 0 both fire it.
    /// </summary>
    protected int AnimationFrame {
        get { return animationFrame; }
        set {
            animationFrame = value;
            if (onAnimationFrameChanged != null)
                onAnimationFrameChanged(animationFrame);
        }
    }
    /// <summary>
    /// True for every animation except DISS; a DISS counts as done once it reaches its last frame,
    /// e.g. frame 3 of 4, and with one frame it is done at once.
    /// </summary>
    public bool DoneAnimating { get { return (animation != AnimationType.DISS || AnimationFrame >= animationFrameCount - 1); } }
    public Orientation Facing { get { return orientation; } }
    /// <summary>
    /// Raises onCurrentSpriteChanged only when the sprite differs, so setting the same sprite again
    /// causes no redraw.
    /// </summary>
    public Sprite CurrentSprite
    {
        get { return currentSprite; }
        set
        {
            if (currentSprite != value)
            {
                currentSprite = value;
                if (onCurrentSpriteChanged != null)
                {
                    onCurrentSpriteChanged(currentSprite);
                }
            }
        }
    }
    /// <summary>
    /// A null sprite is forwarded too, which the view takes as the signal to hide the bling.
    /// </summary>
    public void SetBlingSprite(Sprite blingSprite, int blingType, int frame)
    {
        currentBlingSprite = blingSprite;
        if (onCurrentBlingChanged != null)
        {
            onCurrentBlingChanged(currentBlingSprite, blingType, frame);
        }
    }
    public int BlingFrame
    {
        get { return blingFrame; }
        set
        {
            blingFrame = value;
            if (onBlingFrameChanged != null)
            {
                onBlingFrameChanged(blingFrame);
            }
        }
    }
    public virtual Vector2 Dimensions { get { return new Vector2(0, 0); } }

    /// <summary>
    /// Subscribes to the static done-talking event at most once; later calls before ShutDown add
    /// nothing.
    /// </summary>
    public virtual void Initialize() {
        if (!doneTalkingSet) {
            onBattleDoneTalking += SetDoneTalking;
            doneTalkingSet = true;
        }
    }

    /// <summary>
    /// Runs on every subscribed fighter whenever any line reports DoneTalking; it sets the flag and
    /// releases this fighter's quote, only logging an exception.
    /// </summary>
    public virtual void SetDoneTalking(bool done)
    {
        doneTalking = done;
        try
        {
            if (currentQuote != null)
            {
                currentQuote.release();
            }
        }
        catch(Exception e)
        {
            Debug.Log(string.Format("When trying to release Fighter currentQuote got exception: {0}", e.Message));
        }
    }
    /// <summary>
    /// Stops any line still playing first; the unsubscribe and ReleaseContent happen only if
    /// Initialize had subscribed.
    /// </summary>
    public virtual void ShutDown() {
        HaltCurrentQuote();
        if (doneTalkingSet) {
            onBattleDoneTalking -= SetDoneTalking;
            ReleaseContent();
            doneTalkingSet = false;
        }
    }
    protected static int mirrorIntro = -1;

    /// <summary>
    /// Static loader that asks each fighter subclass to load its shared content.
    /// </summary>
    public static void LoadContent() {
        Tatsufumi.LoadContent();
        Bunny.LoadContent();
        DTrick.LoadContent();
        Fulana.LoadContent();
        Serghei.LoadContent();
        Stag.LoadContent();
    }
    /// <summary>
    /// Base step for subclasses: points quoteEvent at Done and empties the event list before they
    /// fill it.
    /// </summary>
    public virtual void LoadAudio()
    {
        quoteEvent = Done;
        events.Clear();
        events = new List<FMOD.Studio.EventInstance[]>();
    }
    public virtual void LoadInsults()
    {
        // Do Nothing
    }
    /// <summary>
    /// Stops the intro immediately before releasing it, then releases each stored event and the
    /// defeat sound and marks audio unloaded.
    /// </summary>
    public virtual void ReleaseContent()
    {
        if (audioLoaded)
        {
            if (introInstance != null)
            {
                introInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                introInstance.release(); introInstance = null;
            }
            foreach (FMOD.Studio.EventInstance[] ei in events)
            {
                foreach (FMOD.Studio.EventInstance i in ei)
                {
                    if(i != null)
                    {
                        i.release();
                    }
                }
            }
            events.Clear();
            defeatSound.release();
            audioLoaded = false;
        }
    }
    /// <summary>
    /// Static FMOD callback: only a timeline marker named DoneTalking raises
    /// onBattleDoneTalking(true); other callback types and markers are ignored. An exception is
    /// logged and OK is still returned to FMOD.
    /// </summary>
    public static FMOD.RESULT BattleDoneTalking(FMOD.Studio.EVENT_CALLBACK_TYPE type, IntPtr eventInstance, IntPtr parameters)
    {
        try
        {
            if (type == FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER)
            {
                // For a marker callback the parameters pointer holds a TIMELINE_MARKER_PROPERTIES
                // struct, copied out with Marshal.
                FMOD.Studio.TIMELINE_MARKER_PROPERTIES properties = (FMOD.Studio.TIMELINE_MARKER_PROPERTIES)Marshal.PtrToStructure(parameters, typeof(FMOD.Studio.TIMELINE_MARKER_PROPERTIES));
                if (properties.name == "DoneTalking")
                {
                    if (onBattleDoneTalking != null)
                    {
                        onBattleDoneTalking(true);
                    }
                }
            }
            return FMOD.RESULT.OK;
        }
        catch
        {
            Debug.Log("Error with done talking callback");
            return FMOD.RESULT.OK;
        }
    }
    /// <summary>
    /// Instance version used by PlayVoice: same marker test, but it also sets this fighter's own
    /// doneTalking before broadcasting.
    /// </summary>
    public FMOD.RESULT Done(FMOD.Studio.EVENT_CALLBACK_TYPE type, IntPtr eventInstance, IntPtr parameters)
    {
        try
        {
            if (type == FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER)
            {
                FMOD.Studio.TIMELINE_MARKER_PROPERTIES properties = (FMOD.Studio.TIMELINE_MARKER_PROPERTIES)Marshal.PtrToStructure(parameters, typeof(FMOD.Studio.TIMELINE_MARKER_PROPERTIES));
                if (properties.name == "DoneTalking")
                {
                    doneTalking = true;
                    if (onBattleDoneTalking != null)
                    {
                        onBattleDoneTalking(true);
                    }
                }
            }
            return FMOD.RESULT.OK;
        }
        catch
        {
            Debug.Log("Error with done talking callback");
            return FMOD.RESULT.OK;
        }
    }


    /// <summary>
    /// The while loop lets one long delta advance several frames: with 0.25 s frames and a 0.6 s
    /// delta the timer goes from 0.25 to -0.35, then to -0.10 and 0.15 as two frames advance.
    /// </summary>
    public virtual void Update() {
        frameTimer -= Time.deltaTime;
        while (frameTimer < 0) {
            AnimationFrame++;
            // Past the last frame: LOOP wraps to frame 0; GESTURE returns to the idle loop, whose
            // base version resets the timer to 0.25 and ends the loop; HOLD pins the last frame
            // and sets the timer to 1 s so the check repeats later.
            if (AnimationFrame >= animationFrameCount) {
                if (loopAnimation == LoopType.LOOP) {
                    AnimationFrame = 0;
                    frameTimer += frameLength[AnimationFrame];
                }
                else if (loopAnimation == LoopType.GESTURE) {
                    ChangeAnimation(AnimationType.IDLE, LoopType.LOOP);
                }
                else {
                    frameTimer = 1;
                    AnimationFrame = animationFrameCount - 1;
                }
            }
            else
                frameTimer += frameLength[AnimationFrame];
        }
        // Counts down only after SetEmotion gave a positive length; reaching zero resets the
        // portrait to NEUTRAL once.
        if(emotionTimeLeft > 0)
        {
            emotionTimeLeft -= Time.deltaTime;
            if(emotionTimeLeft <= 0)
            {
                Emotion = PortraitEmotion.NEUTRAL;
            }
        }
    }
    public virtual void Reset() {
        if (orientation == Orientation.FACING_RIGHT)
            position = new Vector2(170f, 462f);
        else
            position = new Vector2(470f, 462f);
        Emotion = PortraitEmotion.NEUTRAL;
        ChangeAnimation(AnimationType.IDLE, LoopType.LOOP);
    }
    /// <summary>
    /// Base version: sets animation to IDLE with one 0.25 s frame at frame 0 and stores the loop
    /// mode; subclasses can override it with their own frame counts and lengths.
    /// </summary>
    public virtual void ChangeAnimation(AnimationType newAnimation, LoopType loop) {
        animation = AnimationType.IDLE;
        AnimationFrame = 0;
        animationFrameCount = 1;
        frameLength = new float[animationFrameCount];
        for (int i = 0; i < animationFrameCount; i++) {
            frameLength[i] = 0.25f;
        }
        // The timer starts at the first frame's length, so Update advances the first frame after
        // 0.25 s.
        frameTimer = frameLength[AnimationFrame];
        loopAnimation = loop;

    }
    public virtual void PlayIntro(Fighter opponent)
    {
        // do nothing
    }

    public virtual void PlayInsult(Fighter opponent, bool isRetort) {
        // do nothing
    }
    public virtual void PlayFlub(Fighter opponent, bool isRetort)
    {
        // do nothing
    }
    public virtual void PlayHurt(Fighter opponent, int damage) {
        // do nothing
    }
    public virtual void PlayWinOutro(Fighter opponent)
    {
    }
    public virtual void PlayLoseOutro(Fighter opponent)
    {
    }
    /// <summary>
    /// Restarts the existing currentQuote with the Done marker callback at the current voice
    /// volume. On an exception it broadcasts done so listeners waiting on the line can continue.
    /// </summary>
    public void PlayVoice()
    {
        try {
            doneTalking = false;
            // Storing the delegate in a field keeps it reachable while FMOD holds the callback, so
            // the garbage collector does not reclaim it.
            introCallback = Done;
            if (currentQuote != null)
            {
                currentQuote.setCallback(introCallback, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
                currentQuote.setVolume(GameState.VoiceVolume);
                currentQuote.start();
            }
        }
        catch
        {
            Debug.Log("Got exception when trying to play fighter quote");
            if (!doneTalking)
            {
                if (onBattleDoneTalking != null)
                {
                    onBattleDoneTalking(true);
                }
            }
        }
    }
    /// <summary>
    /// Releases the previous quote, creates an instance for the event path in line, attaches the
    /// Done callback and voice volume, then starts it, checking for null before each step. An
    /// exception logs the line and broadcasts done if the flag is still false.
    /// </summary>
    public void PlayVoice(string line) {
        try {
            doneTalking = false;

            if (currentQuote != null)
            {
                currentQuote.release();
            }

            currentQuote = null;
            currentQuote = FMODUnity.RuntimeManager.CreateInstance(line);
            introCallback = Done;

            if (currentQuote != null)
            {
                currentQuote.setCallback(introCallback, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
            }

            if (currentQuote != null)
            {
                currentQuote.setVolume(GameState.VoiceVolume);
            }

            if (currentQuote != null)
            {
                currentQuote.start();
            }
        }
        catch  
        {
            Debug.Log("Got exception when trying to play fighter line '" + line + "'");
            if (!doneTalking)
            {
                if (onBattleDoneTalking != null)
                {
                    onBattleDoneTalking(true);
                }
            }
        }
    }
    /// <summary>
    /// Leaves emotionTimeLeft untouched, so a countdown started earlier still returns this emotion
    /// to NEUTRAL.
    /// </summary>
    public virtual void SetEmotion(PortraitEmotion newEmotion)
    {
        Emotion = newEmotion;
    }


    /// <summary>
    /// HOLD keeps the hurt animation on its last frame instead of looping.
    /// </summary>
    public virtual void PlayDefeat() {
        ChangeAnimation(AnimationType.HURT, LoopType.HOLD);
    }
    /// <summary>
    /// emotionLength is seconds, counted down by Update; 0 keeps the emotion until changed.
    /// </summary>
    public virtual void SetEmotion(PortraitEmotion newEmotion, int emotionLength)
    {
        Emotion = newEmotion;
        emotionTimeLeft = emotionLength;
    }

    /// <summary>
    /// Text keyed by beat count 4, 8 or 16; any other count returns "ERROR". Subclasses can
    /// override it per fighter.
    /// </summary>
    public virtual string GetDissString(Fighter opponent, int totalBeats)
    {
        switch (totalBeats)
        {
            case 4:
                return "F U ";
            case 8:
                return "SUCK IT ";
            case 16:
                return " I BONED YER MOM";
            default:
                return "ERROR";
        }
    }
    /// <summary>
    /// Lets subclasses raise onFulanaDiss, since C# only allows raising an event inside its
    /// declaring class.
    /// </summary>
    protected void OnFulanaDiss(bool isDiss)
    {
        if(onFulanaDiss != null)
        {
            onFulanaDiss(isDiss);
        }
    }
    /// <summary>
    /// Lets subclasses raise onStagVictory, for the same reason as OnFulanaDiss.
    /// </summary>
    protected void OnStagVictory()
    {
        if (onStagVictory != null)
        {
            onStagVictory();
        }
    }
    /// <summary>
    /// Acts only while a line is playing: stops and releases the current quote, stops but keeps
    /// every stored event, the defeat sound and the intro, then broadcasts done and sets the flag.
    /// </summary>
    public virtual void HaltCurrentQuote()
    {
        if (!doneTalking)
        {
            if(currentQuote != null)
            {
                currentQuote.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                currentQuote.release();
                currentQuote = null;
            }
            foreach (FMOD.Studio.EventInstance[] ei in events)
            {
                foreach (FMOD.Studio.EventInstance i in ei)
                {
                    if(i != null)
                    {
                        i.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                    }
                }
            }
            if(defeatSound != null)
            {
                defeatSound.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            }
            if(introInstance != null)
            {
                introInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            }
            if(onBattleDoneTalking != null)
            {
                onBattleDoneTalking(true);
            }
            doneTalking = true;
        }
    }
    /// <summary>
    /// Starts a preloaded instance at voice volume without attaching a callback here; a failure
    /// resets the flag and broadcasts done.
    /// </summary>
    public void PlayEvent(FMOD.Studio.EventInstance ei)
    {
        try
        {
            doneTalking = false;
            ei.setVolume(GameState.VoiceVolume);
            ei.start();
        }
        catch
        {
            Debug.Log("Got exception while trying to play Fighter Event");
            doneTalking = true;
            if (onBattleDoneTalking != null)
            {
                onBattleDoneTalking(true);
            }
        }
    }
    /// <summary>
    /// Raised through OnFulanaDiss; FighterAvatar subscribes only for FULANA fighters.
    /// </summary>
    public event Action<bool> onFulanaDiss;

    /// <summary>
    /// Raised through OnStagVictory; FighterAvatar subscribes for a STAG fighter and for the
    /// opponent of one.
    /// </summary>
    public event Action onStagVictory;

    public float Attack { get { return attackMod; } }
    public float Defense { get { return defenseMod; } }
    public float Power { get { return powerFillMod; } }

    public float RetortAttack { get { return retortMod; } }
}
