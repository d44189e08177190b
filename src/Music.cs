/*
 * Drives the game's music, voice lines and interface sounds through FMOD Studio, using static
 * methods that route through one lazily created, scene-persistent component. The first read of any
 * member that goes through instance builds that component and runs LoadTracks. LoadTracks creates
 * the title, pause, intro, credits, interface and fighter-select event instances and hooks
 * callbacks to them. Battle themes come from a separate bank that LoadBattleThemes and
 * UnloadBattleThemes load and drop; each theme instance is created on its first play and released
 * by StopBattleMusic. Timeline markers and beats reported by FMOD are turned into C# events so
 * other code can react to the music's timing. On quit the component stops and releases tracks,
 * unloads banks and then tears down the FMOD runtime object.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;
using DG.Tweening;

// FMOD imports
using FMOD;
using FMOD.Studio;
using FMODUnity;
using System.Collections;
using Debug = UnityEngine.Debug;

public class Music : MonoBehaviour
{
    /// Subscribe to these events to listen to music changes
    public static event Action onStory;
    public static event Action onStoryOut;
    public static event Action onCrash;
    public static event Action onDoneTalking;
    public static event Action<string> onCredits;
    public static event Action onEpilogue;
    public static event Action<string> onCutscene;
    /// <summary>
    /// This event belongs to the instance, not the class, so subscribers reach it only through
    /// ManageBeatCallbackDelegate. TitleEventCallback, CreditsEventCallback and BeatCallback each
    /// forward TIMELINE_BEAT data to it.
    /// </summary>
    private event Action<FMOD.Studio.TIMELINE_BEAT_PROPERTIES> onBeatCallback;

    /// <summary>
    /// Builds the singleton lazily: the first read creates a GameObject, adds this component, loads
    /// every track and marks the object to survive scene loads. Once isQuitting is set, no new
    /// object is made, so the getter returns whatever mInstance already holds, which may be null.
    /// </summary>
    private static Music instance
    {
        get
        {
            if (mInstance == null && !isQuitting)
            {
                // Make my GameObject
                GameObject gameObject = new GameObject("Music");

                // Add the component to that gameObject
                mInstance = gameObject.AddComponent<Music>();

                // Load sound events into the component instance
                mInstance.LoadTracks();

                // Don't destroy the scene object
                GameObject.DontDestroyOnLoad(gameObject);
            }

            // Return the instance
            return mInstance;
        }
    }     // holds the instance of FMOD Music object

    /// <summary>
    /// Reading this goes through instance, so on first use it creates the singleton and runs
    /// LoadTracks before it returns the flag.
    /// </summary>
    public static bool Loaded
    {
        get
        {
            return instance.loaded;
        }
    }

    /// <summary>
    /// True between LoadCharacterThemes and UnloadCharacterThemes; StopBattleMusic returns early
    /// while it is false.
    /// </summary>
    public static bool ThemesLoaded
    {
        get
        {
            return instance.themesLoaded;
        }
    }


    /// <summary>
    /// These event paths are passed to RuntimeManager.CreateInstance. The fighter theme paths are
    /// read only when a Play method first creates that theme's instance.
    /// </summary>
    [EventRef]
    public static string characterIntro = "event:/Music/Character INTRO";
    [EventRef]
    public static string pause = "event:/Music/Pause";
    [EventRef]
    public static string dietrich = "event:/Music/D-Trick INTRO";
    [EventRef]
    public static string tatsufumi = "event:/Music/Fumi INTRO";
    [EventRef]
    public static string bunny = "event:/Music/Bunny INTRO";
    [EventRef]
    public static string fulana = "event:/Music/Fulana INTRO";
    [EventRef]
    public static string buck = "event:/Music/Buck INTRO";
    [EventRef]
    public static string serghei = "event:/Music/Serghei";

    /// <summary>
    /// Epilogue tracks indexed by (int)Fighter.FighterType in the order LoadTracks fills them: 0
    /// Bunny, 1 Fulana, 2 Serghei, 3 Fumi, 4 Dietrich, 5 Stag. The enum values must line up with
    /// these positions.
    /// </summary>
    private static EventInstance[] creditsTracks = new EventInstance[6];
    private string credits = "event:/Music/Credits";
    private EventInstance characterIntroTrack;
    private EventInstance pauseTrack;
    /// <summary>
    /// The battle theme instances stay unset until the matching Play method creates them, and go
    /// back to null when StopBattleMusic releases them, so the first Play call after a stop builds
    /// a fresh instance.
    /// </summary>
    private EventInstance dietrichTrack;
    private EventInstance tatsufumiTrack;
    private EventInstance bunnyTrack;
    private EventInstance fulanaTrack;
    private EventInstance buckTrack;
    private EventInstance sergheiTrack;
    /// <summary>
    /// The general credits track, used when PlayCredits gets FighterType.INVALID. It shares
    /// creditsCallback with the epilogue tracks, so its markers are routed the same way.
    /// </summary>
    private EventInstance creditsTrack;

    private static string themeIntro = "event:/Music/ThemeINTRO";
    [EventRef]
    static string titleAnnouncement = "event:/TitleAnnouncement";
    [EventRef]
    static string titleCrash = "event:/SFX/TitleCrash";
    [EventRef]
    static string selection = "event:/SFX/Selection";
    [EventRef]
    static string cancel = "event:/SFX/Cancel";
    [EventRef]
    static string confirm = "event:/SFX/Confirm";
    [EventRef]
    static string cursor = "event:/SFX/cursor";


    /// <summary>
    /// One instance serves both the intro and the theme proper; the theme is simply the same
    /// timeline started partway along.
    /// </summary>
    private EventInstance titleTheme;
    private static EventInstance evAnnouncement;
    private static EventInstance evCrash, evSelection, evCancel, evConfirm, evCursor;

    private static EventInstance[] bunnySelect;
    private static EventInstance[] fulanaSelect;
    private static EventInstance[] sergheiSelect;
    private static EventInstance[] fumiSelect;
    private static EventInstance[] dietrichSelect;
    private static EventInstance[] stagSelect;
    /// <summary>
    /// Jagged array of the per-fighter select voice lines, assembled at the end of LoadTracks in
    /// the same fighter order as creditsTracks and SELECT_SOUNDS.
    /// </summary>
    private static EventInstance[][] selectSounds;
    /// <summary>
    /// Number of select voice lines per fighter, indexed by (int)FighterType: 5 for index 0, 3 for
    /// 1, 3 for 2, 4 for 3, 4 for 4 and 3 for 5. LoadTracks sizes each array from these counts, and
    /// SelectFighter draws its random index against them.
    /// </summary>
    private static int [] SELECT_SOUNDS = { 5, 3, 3, 4, 4, 3 };
    private bool loaded = false;
    private bool themesLoaded;
    /// <summary>
    /// Delegates handed to FMOD are kept in fields so the garbage collector cannot reclaim them
    /// while native code still holds the callback pointer.
    /// </summary>
    private EVENT_CALLBACK titleCallback, titleAnnounceCallback, characterSelectCallback, dietrichThemeCallback, fumiThemeCallback, bunnyThemeCallback, stagThemeCallback, sergheiThemeCallback, fulanaThemeCallback;
    /// <summary>
    /// Static because one delegate is shared by all six epilogue instances and the general credits
    /// track.
    /// </summary>
    private static EVENT_CALLBACK creditsCallback;

    private static Music mInstance = null;
    /// <summary>
    /// Set near the end of OnApplicationQuit. From then on the instance getter stops creating
    /// objects, and the theme bank load, unload and stop methods do nothing.
    /// </summary>
    private static bool isQuitting = false;

    public static void LoadBattleThemes()
    {
        instance.LoadCharacterThemes();
    }

    public static void UnloadBattleThemes()
    {
        instance.UnloadCharacterThemes();
    }

    /// <summary>
    /// Adds or removes a beat listener on the singleton's event. Removal works only when the caller
    /// passes the same delegate instance it subscribed with.
    /// </summary>
    public static void ManageBeatCallbackDelegate(Action<TIMELINE_BEAT_PROPERTIES> subscriber, bool subscribe)
    {
        if (subscribe)
        {
            instance.onBeatCallback += subscriber;
        }
        else {
            instance.onBeatCallback -= subscriber;
        }
    }

    /// <summary>
    /// The themesLoaded check makes repeated calls load the bank only once. The false argument
    /// tells FMOD not to preload the bank's sample data.
    /// </summary>
    void LoadCharacterThemes()
    {
        if (!themesLoaded)
        {
            if (!isQuitting)
            {
                RuntimeManager.LoadBank("CharacterMusic",false);
                themesLoaded = true;
            }
        }
        
    }

    /// <summary>
    /// Both players' battle themes are stopped and released before the bank is unloaded, so no
    /// theme instance from it is still held. The flag is cleared afterward so a later
    /// LoadCharacterThemes loads the bank again.
    /// </summary>
    void UnloadCharacterThemes()
    {
        if (themesLoaded)
        {
            if (!isQuitting)
            {
                Debug.Log("Unloading battle themes");

                // Either player slot may be empty; StopBattleMusic is skipped for an empty slot.
                if (GameState.PlayerOne != null)
                {
                    StopBattleMusic(GameState.PlayerOne.Type);
                }
                if (GameState.PlayerTwo != null)
                {
                    StopBattleMusic(GameState.PlayerTwo.Type);
                }

                RuntimeManager.UnloadBank("CharacterMusic");
                themesLoaded = false;
            }
        }
    }

    /// <summary>
    /// Runs from the instance getter, and from PlayCredits when Loaded reads false. loaded is set
    /// only at the very end, after every instance and callback is in place.
    /// </summary>
    void LoadTracks()
    {
        characterIntroTrack     = RuntimeManager.CreateInstance(characterIntro);
        pauseTrack              = RuntimeManager.CreateInstance(pause);

        titleTheme              = RuntimeManager.CreateInstance(themeIntro); 
        // The title theme registers for every callback type, so TitleEventCallback receives both
        // markers and beats.
        titleCallback           = new EVENT_CALLBACK(TitleEventCallback);
        titleTheme.setCallback(titleCallback, EVENT_CALLBACK_TYPE.ALL);

        evAnnouncement          = RuntimeManager.CreateInstance(titleAnnouncement);

        creditsTracks[0]        = RuntimeManager.CreateInstance("event:/Epilogues/Bunny");
        creditsTracks[1]        = RuntimeManager.CreateInstance("event:/Epilogues/Fulana");
        creditsTracks[2]        = RuntimeManager.CreateInstance("event:/Epilogues/Serghei");
        creditsTracks[3]        = RuntimeManager.CreateInstance("event:/Epilogues/Fumi");
        creditsTracks[4]        = RuntimeManager.CreateInstance("event:/Epilogues/Dietrich");
        creditsTracks[5]        = RuntimeManager.CreateInstance("event:/Epilogues/Stag");

        creditsCallback          = new EVENT_CALLBACK(CreditsEventCallback);
        // One shared creditsCallback serves all six epilogues.
        foreach (EventInstance track in creditsTracks)
        {
            track.setCallback(creditsCallback, EVENT_CALLBACK_TYPE.ALL);
        }
        creditsTrack = RuntimeManager.CreateInstance("event:/Music/Credits");
        creditsTrack.setCallback(creditsCallback, EVENT_CALLBACK_TYPE.ALL);


        evCancel                = RuntimeManager.CreateInstance(cancel);
        evConfirm               = RuntimeManager.CreateInstance(confirm);
        evCrash                 = RuntimeManager.CreateInstance(titleCrash);
        evCursor                = RuntimeManager.CreateInstance(cursor);
        evSelection             = RuntimeManager.CreateInstance(selection);

        // A single delegate serves every select voice line. These instances register only for
        // TIMELINE_MARKER, so their beats are never reported.
        characterSelectCallback = new EVENT_CALLBACK(CharacterSelectCallback);

        stagSelect = new EventInstance[SELECT_SOUNDS[5]];
        for (int i = 0; i < SELECT_SOUNDS[5]; i++)
        {
            // Stag event names take the index appended directly, so a count of 3 gives
            // BStag_CharacterSelect0 through BStag_CharacterSelect2.
            stagSelect[i] = RuntimeManager.CreateInstance("event:/FighterSelection/Stag/BStag_CharacterSelect" + i);
            stagSelect[i].setCallback(characterSelectCallback, EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
        }
        
        sergheiSelect = new EventInstance[SELECT_SOUNDS[2]];
        // Serghei's lines are listed by hand as events 8, 9 and 10, rather than numbered from 0
        // like the other fighters, and they fill slots 0 to 2.
        sergheiSelect[0] = RuntimeManager.CreateInstance("event:/FighterSelection/SergheiSelect/8");
        sergheiSelect[1] = RuntimeManager.CreateInstance("event:/FighterSelection/SergheiSelect/9");
        sergheiSelect[2] = RuntimeManager.CreateInstance("event:/FighterSelection/SergheiSelect/10");
        foreach(EventInstance eventInst in sergheiSelect)
        {
            eventInst.setCallback(characterSelectCallback, EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
        }

        dietrichSelect = new EventInstance[SELECT_SOUNDS[4]];
        for (int i = 0; i < SELECT_SOUNDS[4]; i++)
        {
            dietrichSelect[i] = RuntimeManager.CreateInstance("event:/FighterSelection/DietrichSelect/" + i);
            dietrichSelect[i].setCallback(characterSelectCallback, EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
        }

        bunnySelect = new EventInstance[SELECT_SOUNDS[0]];
        for (int i = 0; i < SELECT_SOUNDS[0]; i++)
        {
            bunnySelect[i] = RuntimeManager.CreateInstance("event:/FighterSelection/BunnySelect/" + i);
            bunnySelect[i].setCallback(characterSelectCallback, EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
        }

        fumiSelect = new EventInstance[SELECT_SOUNDS[3]];
        for (int i = 0; i < SELECT_SOUNDS[3]; i++)
        {
            fumiSelect[i] = RuntimeManager.CreateInstance("event:/FighterSelection/FumiSelect/" + i);
            fumiSelect[i].setCallback(characterSelectCallback, EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
        }

        fulanaSelect = new EventInstance[SELECT_SOUNDS[1]];
        for (int i = 0; i < SELECT_SOUNDS[1]; i++)
        {
            fulanaSelect[i] = RuntimeManager.CreateInstance("event:/FighterSelection/FulanaSelect/" + i);
            fulanaSelect[i].setCallback(characterSelectCallback, EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
        }

        // The order here must match SELECT_SOUNDS and the FighterType values, since SelectFighter
        // indexes both with the same cast.
        selectSounds = new EventInstance[][] {
            bunnySelect, 
            fulanaSelect,
            sergheiSelect,
            fumiSelect,
            dietrichSelect,
            stagSelect
        };

        loaded = true;
    }

    /// TITLE ANNOUNCEMENT CALLBACK -----
    public RESULT TitleAnnounceCallback(EVENT_CALLBACK_TYPE type, IntPtr eventInstance, IntPtr parameters)
    {
        // The parameters pointer holds marker data only for marker callbacks, which is why it is
        // marshalled inside this type check. The EndAnnounce marker moves the game to character
        // select.
        if (type == EVENT_CALLBACK_TYPE.TIMELINE_MARKER)
        {
            var marker = (TIMELINE_MARKER_PROPERTIES)Marshal.PtrToStructure(parameters, typeof(TIMELINE_MARKER_PROPERTIES));

            if ((string)marker.name == "EndAnnounce")
            {
                GameState.GoToCharacterSelect(null);
            }

        }
        return RESULT.OK;
    }

    /// CHARACTER SELECT CALLBACK -----
    public RESULT CharacterSelectCallback(EVENT_CALLBACK_TYPE type, IntPtr eventInstance, IntPtr parameters)
    {
        // Every select voice line fires this callback, so a DoneTalking marker raises
        // onDoneTalking no matter which fighter's line reached it.
        if (type == EVENT_CALLBACK_TYPE.TIMELINE_MARKER)
        {
            var marker = (TIMELINE_MARKER_PROPERTIES)Marshal.PtrToStructure(parameters, typeof(TIMELINE_MARKER_PROPERTIES));

            if ((string)marker.name == "DoneTalking" && onDoneTalking != null)
            {
                onDoneTalking();
            }

        }
        return RESULT.OK;
    }

    /// TITLE FADE CALLBACK -----
    public RESULT TitleEventCallback(EVENT_CALLBACK_TYPE type, IntPtr eventInstance, IntPtr parameters)
    {
        // Marker names map one to one onto events: Story to onStory, FadeStory to onStoryOut and
        // StartCrash to onCrash. Other names raise nothing, except TESTMARKER, which only logs.
        if (type == EVENT_CALLBACK_TYPE.TIMELINE_MARKER)
        {
            var marker = (TIMELINE_MARKER_PROPERTIES)Marshal.PtrToStructure(parameters, typeof(TIMELINE_MARKER_PROPERTIES));

            if ((string)marker.name == "Story")
            {
                if (onStory != null)
                {
                    onStory();
                }
            } else if ((string)marker.name == "FadeStory")
            {
                if (onStoryOut != null)
                {
                    onStoryOut();
                }
            }
            else if ((string)marker.name == "StartCrash")
            {
                if (onCrash != null)
                {
                    onCrash();
                }
            }

            // TESTING
            if ((string)marker.name == "TESTMARKER")
            {
                Debug.Log("Hit testmarker");
            }
        }
        // Beats are forwarded to onBeatCallback so listeners can follow the title theme's tempo.
        if (type == EVENT_CALLBACK_TYPE.TIMELINE_BEAT)
        {
            var beat = (TIMELINE_BEAT_PROPERTIES)Marshal.PtrToStructure(parameters, typeof(TIMELINE_BEAT_PROPERTIES));
            if (onBeatCallback != null)
            {
                onBeatCallback(beat);
            }
        }

        return RESULT.OK;
    }

    /// CREDITS CALLBACK ------
    public RESULT CreditsEventCallback(EVENT_CALLBACK_TYPE type, IntPtr eventInstance, IntPtr parameters)
    {
        if (type == EVENT_CALLBACK_TYPE.TIMELINE_MARKER)
        {
            var marker = (TIMELINE_MARKER_PROPERTIES)Marshal.PtrToStructure(parameters, typeof(TIMELINE_MARKER_PROPERTIES));

            // CreditsIn, CreditsOut, Title and Credits all go to onCredits with the name passed
            // on, so listeners tell them apart by string. Epilogue and StartCrash have their own
            // events. Every other marker name falls through to onCutscene, so a marker named
            // Scene2 arrives there as "Scene2".
            if ((string)marker.name == "CreditsIn" || (string)marker.name == "CreditsOut" || (string)marker.name == "Title" || (string)marker.name == "Credits")
            {
                if (onCredits != null)
                {
                    onCredits(marker.name);
                }
            }
            else if ((string)marker.name == "Epilogue")
            {
                if (onEpilogue != null)
                {
                    onEpilogue();
                }
            }
            else if ((string)marker.name == "StartCrash")
            {
                Debug.Log("StartCrash");
                if (onCrash != null)
                {
                    onCrash();
                }
            } else
            {
                if (onCutscene != null)
                {
                    onCutscene(marker.name);
                }
            }
        }
        if (type == EVENT_CALLBACK_TYPE.TIMELINE_BEAT)
        {
            var beat = (TIMELINE_BEAT_PROPERTIES)Marshal.PtrToStructure(parameters, typeof(TIMELINE_BEAT_PROPERTIES));
            if (onBeatCallback != null)
            {
                onBeatCallback(beat);
            }
        }

        return RESULT.OK;
    }

    /// BATTLE THEME CALLBACK -----
    public RESULT BeatCallback(EVENT_CALLBACK_TYPE type, IntPtr eventInstance, IntPtr parameters)
    {
        // Shared by all battle themes. Markers only produce a log line for HIGH; beats are the
        // part other code receives, through onBeatCallback.
        if (type == EVENT_CALLBACK_TYPE.TIMELINE_MARKER)
        {
            var marker = (TIMELINE_MARKER_PROPERTIES)Marshal.PtrToStructure(parameters, typeof(TIMELINE_MARKER_PROPERTIES));

            if ((string)marker.name == "HIGH")
            {
                Debug.Log("Reached high intensity marker");
            }

        }
        if (type == EVENT_CALLBACK_TYPE.TIMELINE_BEAT)
        {
            var beat = (TIMELINE_BEAT_PROPERTIES)Marshal.PtrToStructure(parameters, typeof(TIMELINE_BEAT_PROPERTIES));
            if (onBeatCallback != null)
            {
                onBeatCallback(beat);
            }
        }
        return RESULT.OK;
    }

    /// <summary>
    /// Stops only the title theme, character intro, pause track, announcement and credits tracks,
    /// all immediately. Battle themes, select voices and interface sounds are left as they are.
    /// </summary>
    public static void StopAllMusic()
    {
        if (Loaded)
        {
            instance.titleTheme.stop(STOP_MODE.IMMEDIATE);

            instance.characterIntroTrack.stop(STOP_MODE.IMMEDIATE);
            instance.pauseTrack.stop(STOP_MODE.IMMEDIATE);
            evAnnouncement.stop(STOP_MODE.IMMEDIATE);
            
            foreach (EventInstance track in creditsTracks)
            {
                if (track != null)
                {
                    track.stop(STOP_MODE.IMMEDIATE);
                }
            }

            // Stop credits track ie. Music playtest track
            if (instance.creditsTrack != null)
            {
                instance.creditsTrack.stop(STOP_MODE.IMMEDIATE);
            }
        }
    }

    /// <summary>
    /// Frees the same set of tracks that StopAllMusic halts. OnApplicationQuit calls StopAllMusic
    /// first, so these instances are already stopped when they are released.
    /// </summary>
    public static void ReleaseAllMusic()
    {
        if (Loaded)
        {
            instance.titleTheme.release();

            instance.characterIntroTrack.release();
            instance.pauseTrack.release();
            evAnnouncement.release();

            foreach (EventInstance track in creditsTracks)
            {
                if (track != null)
                {
                    track.release();
                }
            }

            // Release credits track ie. Music playtest track
            if (instance.creditsTrack != null)
            {
                instance.creditsTrack.release();
            }
        }
    }

    public static void UpdateTitleVolume()
    {
        // Applies GameState.MusicVolume to the title theme only. The other tracks pick up the
        // volume each time they are started.
        instance.titleTheme.setVolume(GameState.MusicVolume);
    }

    /// <summary>
    /// Moves the title timeline to 15700 ms, the same offset PlayTitleTheme starts from, so a
    /// running intro jumps straight to that point.
    /// </summary>
    public static void JumpToTitleTheme()
    {
        if (instance.titleTheme != null)
        {
            instance.titleTheme.setTimelinePosition(15700);
        }
    }

    /// <summary>
    /// Unlike PlayTitleTheme, no timeline position is set before start.
    /// </summary>
    public static void PlayTitleIntro()
    {
        if (instance.titleTheme != null)
        {
            instance.titleTheme.setVolume(GameState.MusicVolume);
            instance.titleTheme.start();
        }
    }

    public static void PlayTitleTheme()
    {
        if (instance.titleTheme != null)
        {
            instance.titleTheme.setVolume(GameState.MusicVolume);
            // The position is set before start, so playback begins 15.7 seconds into the timeline.
            instance.titleTheme.setTimelinePosition(15700);
            instance.titleTheme.start();
        }
    }

    /// <summary>
    /// Reads the static evAnnouncement directly, so it relies on LoadTracks having already run
    /// through some earlier use of the singleton.
    /// </summary>
    public static void TitleAnnouncement()
    {
        evAnnouncement.start();
    }

    /// <summary>
    /// Volume is read from GameState on every start, so a change to the music volume applies the
    /// next time the track plays.
    /// </summary>
    public static void PlayCharacterSelectMusic()
    {
        if (instance.characterIntroTrack != null)
        {
            instance.characterIntroTrack.setVolume(GameState.MusicVolume);
        }
        instance.characterIntroTrack.start();
    }

    public static void PlayPause()
    {
        if (instance.pauseTrack != null)
        {
            instance.pauseTrack.setVolume(GameState.MusicVolume);
        }
        instance.pauseTrack.start();
    }

    /// <summary>
    /// Plays the epilogue for the given fighter, or the general credits track for INVALID, and may
    /// skip the opening. The Fulana and Stag epilogues are moved to 11500 ms and the general track
    /// to 43000 ms, right after start.
    /// </summary>
    public static void PlayCredits(Fighter.FighterType type)
    {
        if (!Loaded)
        {
            instance.LoadTracks();
        }

        if (type != Fighter.FighterType.INVALID)
        {
            // (int)type indexes creditsTracks directly, so FULANA must map to 1 and STAG to 5 for
            // the matching epilogue to play.
            creditsTracks[(int)type].setVolume(GameState.MusicVolume);
            creditsTracks[(int)type].start();

            // temporarily just jumping the length of the intro for now
            if (type == Fighter.FighterType.FULANA || type == Fighter.FighterType.STAG)
            {
                DebugCredits(11500, type);
            }

        } else
        {
            instance.creditsTrack.setVolume(GameState.MusicVolume);
            instance.creditsTrack.start();

            DebugCredits(43000, type);
        }
        
    }

    /// <summary>
    /// Moves a credits timeline to position, in milliseconds. INVALID selects the general credits
    /// track; any other type selects the epilogue at (int)type.
    /// </summary>
    public static void DebugCredits(int position, Fighter.FighterType type)
    {
        if (type == Fighter.FighterType.INVALID)
        {
            instance.creditsTrack.setTimelinePosition(position);
        } else
        {
            creditsTracks[(int)type].setTimelinePosition(position);
        }
        
    }

    /// <summary>
    /// Stops and releases the given fighter's theme, then sets its field back to null so the next
    /// Play call recreates it. Nothing happens while the theme bank is unloaded or during quit. A
    /// type with no case here, such as INVALID, is ignored.
    /// </summary>
    public static void StopBattleMusic(Fighter.FighterType arenaHost)
    {
        if (!ThemesLoaded || isQuitting)
        {
            return;
        }

        switch (arenaHost)
        {
            case Fighter.FighterType.BUNNY:
                if (instance.bunnyTrack != null)
                {
                    instance.bunnyTrack.stop(STOP_MODE.IMMEDIATE);
                    instance.bunnyTrack.release();
                    instance.bunnyTrack = null;
                }
                break;

            case Fighter.FighterType.FULANA:
                if (instance.fulanaTrack != null)
                {
                    instance.fulanaTrack.stop(STOP_MODE.IMMEDIATE);
                    instance.fulanaTrack.release();
                    instance.fulanaTrack = null;
                }
                break;

            case Fighter.FighterType.SERGHEI:
                if (instance.sergheiTrack != null)
                {
                    instance.sergheiTrack.stop(STOP_MODE.IMMEDIATE);
                    instance.sergheiTrack.release();
                    instance.sergheiTrack = null;
                }
                break;

            case Fighter.FighterType.TATSUFUMI:
                if (instance.tatsufumiTrack != null)
                {
                    instance.tatsufumiTrack.stop(STOP_MODE.IMMEDIATE);
                    instance.tatsufumiTrack.release();
                    instance.tatsufumiTrack = null;
                }
                break;

            case Fighter.FighterType.DTRICK:
                if (instance.dietrichTrack != null)
                {
                    instance.dietrichTrack.stop(STOP_MODE.IMMEDIATE);
                    instance.dietrichTrack.release();
                    instance.dietrichTrack = null;
                }
                break;

            // The STAG fighter's theme is held in buckTrack and created by PlayBuck.
            case Fighter.FighterType.STAG:
                if (instance.buckTrack != null)
                {
                    instance.buckTrack.stop(STOP_MODE.IMMEDIATE);
                    instance.buckTrack.release();
                    instance.buckTrack = null;
                }
                break;
        }
    }

    /// <summary>
    /// On the first call, creates the theme instance with BeatCallback attached for all callback
    /// types. It then sets the volume and, when skip is true (the default), moves the timeline to
    /// 12910 ms before starting, so playback begins 12.91 seconds in.
    /// </summary>
    public static void PlayDietrich(bool skip = true)
    {
        if (instance.dietrichTrack == null)
        {
            instance.dietrichTrack = RuntimeManager.CreateInstance(Music.dietrich);
            instance.dietrichThemeCallback = new EVENT_CALLBACK(instance.BeatCallback);
            instance.dietrichTrack.setCallback(instance.dietrichThemeCallback, EVENT_CALLBACK_TYPE.ALL);
        }
        instance.dietrichTrack.setVolume(GameState.MusicVolume);
        if (skip)
        {
            instance.dietrichTrack.setTimelinePosition(12910);
        }
        instance.dietrichTrack.start();
    }

    /// <summary>
    /// Same create-once pattern as PlayDietrich but with no skip. The instance is reused across
    /// calls until StopBattleMusic releases it.
    /// </summary>
    public static void PlayFumi()
    {
        if (instance.tatsufumiTrack == null)
        {
            instance.tatsufumiTrack = RuntimeManager.CreateInstance(Music.tatsufumi);
            instance.fumiThemeCallback = new EVENT_CALLBACK(instance.BeatCallback);
            instance.tatsufumiTrack.setCallback(instance.fumiThemeCallback, EVENT_CALLBACK_TYPE.ALL);
        }
        instance.tatsufumiTrack.setVolume(GameState.MusicVolume);
        instance.tatsufumiTrack.start();
    }

    public static void PlayBunny()
    {
        if (instance.bunnyTrack == null)
        {
            instance.bunnyTrack = RuntimeManager.CreateInstance(Music.bunny);
            instance.bunnyThemeCallback = new EVENT_CALLBACK(instance.BeatCallback);
            instance.bunnyTrack.setCallback(instance.bunnyThemeCallback, EVENT_CALLBACK_TYPE.ALL);
        }
        instance.bunnyTrack.setVolume(GameState.MusicVolume);
        instance.bunnyTrack.start();
    }

    public static void PlayFulana()
    {
        if (instance.fulanaTrack == null)
        {
            instance.fulanaTrack = RuntimeManager.CreateInstance(Music.fulana);
            instance.fulanaThemeCallback = new EVENT_CALLBACK(instance.BeatCallback);
            instance.fulanaTrack.setCallback(instance.fulanaThemeCallback, EVENT_CALLBACK_TYPE.ALL);
        }
        instance.fulanaTrack.setVolume(GameState.MusicVolume);
        instance.fulanaTrack.start();
    }

    public static void PlayBuck()
    {
        if (instance.buckTrack == null)
        {
            instance.buckTrack = RuntimeManager.CreateInstance(Music.buck);
            instance.stagThemeCallback = new EVENT_CALLBACK(instance.BeatCallback);
            instance.buckTrack.setCallback(instance.stagThemeCallback, EVENT_CALLBACK_TYPE.ALL);
        }
        instance.buckTrack.setVolume(GameState.MusicVolume);
        instance.buckTrack.start();
    }

    public static void PlaySerghei()
    {
        if (instance.sergheiTrack == null)
        {
            instance.sergheiTrack = RuntimeManager.CreateInstance(Music.serghei);
            instance.sergheiThemeCallback = new EVENT_CALLBACK(instance.BeatCallback);
            instance.sergheiTrack.setCallback(instance.sergheiThemeCallback, EVENT_CALLBACK_TYPE.ALL);
        }
        instance.sergheiTrack.setVolume(GameState.MusicVolume);
        instance.sergheiTrack.start();
    }

    /// <summary>
    /// Picks one of the fighter's voice lines at random and plays it at voice volume. For index 0,
    /// with a count of 5, the upper bound passed is 4. The chosen index must stay below
    /// SELECT_SOUNDS for that fighter, or the array read fails.
    /// </summary>
    public static void SelectFighter(Fighter.FighterType fighter)
    {
        int selectRange = Randomizer.RandomInt(0, SELECT_SOUNDS[(int)fighter] - 1);
        selectSounds[(int)fighter][selectRange].setVolume(GameState.VoiceVolume);
        selectSounds[(int)fighter][selectRange].start();
    }

    /// <summary>
    /// Stops every select voice line for every fighter, so it can be called without knowing which
    /// line is playing.
    /// </summary>
    public static void HaltSelectSound()
    {
        foreach (EventInstance[] fighterSounds in selectSounds)
        {
            foreach (EventInstance selectSound in fighterSounds)
            {
                selectSound.stop(STOP_MODE.IMMEDIATE);
            }
        }
    }

    /// <summary>
    /// Interface sounds use SFXVolume rather than MusicVolume, read on every call.
    /// </summary>
    public static void Cancel()
    {
        if (evCancel != null)
        {
            evCancel.setVolume(GameState.SFXVolume);
            evCancel.start();
        }
    }
    public static void Confirm()
    {
        if (evConfirm != null)
        {
            evConfirm.setVolume(GameState.SFXVolume);
        }
        evConfirm.start();
    }
    public static void Crash()
    {
        if (evCrash != null)
        {
            evCrash.setVolume(GameState.SFXVolume);
        }
        evCrash.start();
    }
    public static void Cursor()
    {
        if (evCursor != null)
        {
            evCursor.setVolume(GameState.SFXVolume);
        }
        evCursor.start();
    }
    public static void Selection()
    {
        if (evSelection != null)
        {
            evSelection.setVolume(GameState.SFXVolume);
        }
        evSelection.start();
    }


    /// <summary>
    /// Teardown order: tracks are stopped and released, the players release their own content, and
    /// every bank is unloaded. Only then is isQuitting set, so the calls above still reach the live
    /// singleton. The FMOD runtime object is destroyed last, in a coroutine.
    /// </summary>
    void OnApplicationQuit()
    {
        StopAllMusic();
        ReleaseAllMusic();

        if (GameState.PlayerOne != null)
        {
            GameState.PlayerOne.ReleaseContent();
        }

        if (GameState.PlayerTwo != null)
        {
            GameState.PlayerTwo.ReleaseContent();
        }

        RuntimeManager.UnloadBank("Bunny");
        RuntimeManager.UnloadBank("Tatsufumi");
        RuntimeManager.UnloadBank("Dietrich");
        RuntimeManager.UnloadBank("Stag");
        RuntimeManager.UnloadBank("Fulana");
        RuntimeManager.UnloadBank("Serghei");
        RuntimeManager.UnloadBank("Master Bank");

        RuntimeManager.UnloadBank("CharacterMusic");

        isQuitting = true;

        StartCoroutine(ShutDownFMOD());
    }

    /// <summary>
    /// Destroys the FMOD runtime GameObject found by name, then waits one frame because Unity
    /// carries out Destroy at the end of the frame. Next it uses reflection to set RuntimeManager's
    /// private static isQuitting to false, logging a warning if that field is not found.
    /// </summary>
    IEnumerator ShutDownFMOD()
    {
        GameObject go = GameObject.Find("FMOD.UnityItegration.RuntimeManager");
        Destroy(go);
        yield return null;

        FieldInfo field = typeof(RuntimeManager).GetField("isQuitting", BindingFlags.NonPublic | BindingFlags.Static);
        if (field != null)
        {
            field.SetValue(null, false);
        }
        else
        {
            Debug.LogWarning("Could not find RuntimeManager.isQuitting");
        }

        Debug.Log("Manually shut shown FMOD RuntimeManager");
    }
}
