using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using RavingBots.MultiInput;
using TMPro;
using FMODUnity;
using FMOD.Studio;

/// <summary>
/// This runs one battle scene as a state machine in Update. It moves through intros, hype, diss,
/// react, retort and the outros. Timed input is graded against the FMOD beat for both humans and
/// the computer.
/// </summary>
public class Battle : MonoBehaviour
{
    // Constant
    private const float STATE_CHANGE_COOLDOWN = 1.0f;               // A one second cooldown to pause during state transitions
    private static readonly Vector2 MAIN_ANNOUNCEMENT_POSITION =
        new Vector2(Screen.width / 2, 190);                         // Position of Huge Poppins Text
    private const float PLAYER_ANNOUNCEMENT_HEIGHT = -70.0F;        // Height of most text above player lifebars
    private const float SMALL_TOPAZ_ANNOUNCEMENT = 0.5F;            // Size of smaller Topaz feedback
    private const float P1_ANNOUNCEMENT_X = -122.0f;                // Start of player 1 side
    private const float P2_ANNOUNCEMENT_X = 122.0f;                 // Start of player 2 side
    private const float WIN_ANNOUNCEMENT_SIZE = 1.0F;               // Huge Poppins Size
    private static readonly Vector2 BEAT_ICON_OFFSET =
        new Vector2(BEAT_ICON_SIZE * 0.5f, BEAT_ICON_SIZE * 0.5f);  // Offset for beat icons
    private static readonly Vector2 LEAD_ICON_OFFSET =
        new Vector2(LEAD_ICON_SIZE * 0.5f, LEAD_ICON_SIZE * 0.5f);  // Offset for lead icons
    private static readonly Vector2 BEAT_LETTER_OFFSET =
        new Vector2(0.0f, -12.0f);                                  // Offset for beat letters
    private const int BEAT_ICON_SIZE = 64;                          // Beat icon rendering size
    private const int LEAD_ICON_SIZE = 24;                          // Lead icon rendering size
    private const float MAXIMUM_BEAT_THROB = 1.35f;                 // Maximum beat throb on beat icons
    private const float MAXIMUM_BEAT_FLASH = 1.0f;                  // Maximum beat flash on beat icons
    public const float PERFECT_THRESHOLD = 0.05f;                   // PERFECT hit threshold in seconds
    public const float GREAT_THRESHOLD = 0.15f;                     // GREAT hit threshold in seconds
    public const float GOOD_THRESHOLD = 0.25f;                      // GOOD hit threshold in seconds
    public const float PLAYER_PERFECT_THRESHOLD = 0.05f;            // PERFECT human input threshold
    public const float PLAYER_GREAT_THRESHOLD = 0.15f;              // GREAT human input threshold
    public const float PLAYER_GOOD_THRESHOLD = 0.25f;               // GOOD human input threshold
    private const int PERFECT_POINTS = 80;                          // Points for a PERFECT
    private const int GREAT_POINTS = 60;                            // Points for a GREAT
    private const int GOOD_POINTS = 45;                             // Points for a GOOD
    public const int GOOD_ENOUGH_POINTS = 40;                       // Minimum points for non-FLUB clear dominance
    private const int FLUB_POINTS = 30;                             // Points for a FLUBBED!

    // Inspector
    public Sprite beatSprite;                                       // Display sprite for beats
    public Sprite leadSprite;                                       // Display sprite for leads (head)
    public Sprite tailSprite;                                       // Display sprite for leads (tail)
    public Sprite p1tail;                                           // Player 1 tail
    public Sprite p2tail;                                           // Player 2 tail
    public Canvas popCanvas;                                        // Canvas to render text pops on
    public Canvas subtitleCanvas;                                   // Canvas to render subs on

    [Space]
    [Header("Battle")]
    public int delayBeats = 0;                                      // For diss delay and debug

    public BattleState battleState;                                 // Current state of battle scene
    bool bunnyTatsufumiHack;                                        // Determines if Tatsufumi/Bunny "Tails vs. Akakage" hack has played
    bool SergheiDtrickHack;                                         // Determines if Serghei/Dietrich "Serghei counterpoint hack" has played
    public int beatNumber;                                          // This tracks the current beat number
    public TutorialWindow tutorialWindow;                           // Tutorial popup window instance

    [Space]
    [Header("Debug")]
    public bool debug = false;                                      // Debug mode
    public bool debugTutorial = false;                              // Catch-all for tutorial animations and win/lose
    public bool debugHighScore = false;                             // Debug high score placement
    public static bool tutorial = false;                            // Tutorial flag
    public GameMode debugMode;                                      // Debug game mode
    public Fighter.FighterType playerType;                          // Player one fighter type
    public bool p1Alt;                                              // Player one alt costume
    public Fighter.FighterType opponentType;                        // Player two fighter type
    public bool p2Alt;                                              // Player two alt costume
    public int matchNumberOverride;                                 // Debug match number

    [Space]
    [Header("UI Elements")]
    public LifeBar playerOneLifeBar;                                // Player 1's lifebar
    public LifeBar playerTwoLifeBar;                                // Player 2's lifebar
    public SmallPortrait p1SmallPortrait;                           // Player 1's tiny portrait
    public SmallPortrait p2SmallPortrait;                           // Player 2's tiny portrait
    public DissPrompt dissPrompt;                                   // Diss prompt interface plate
    public BeatWindow beatWindow;                                   // Beats and input feedback window
    public GameOver gameOver;                                       // Game over menu
    public TextMeshProUGUI pauseText;                               // Pause menu text

    [Space]
    [Header("Fighters")]
    public FighterAvatar playerOneAvatar;                           // Player 1's big portrait
    public FighterAvatar playerTwoAvatar;                           // Player 2's big portrait

    [Space]
    [Header("Colors")]
    public Color Teal;                                              // Tatsufumi color
    public Color Purple;                                            // DTrick color
    public Color Orange;                                            // Bunny color
    public Color Gold;                                              // Announcements
    public Color Green;                                             // Announcements
    public Color p1VictoryColor;                                    // Player 1 color for victory text
    public Color p2VictoryColor;                                    // Player 2 color for victory text

    // Battle data
    private float spamGuard = 0.0f;                                 // Prevents spam response
    private float stateChangeTimer = STATE_CHANGE_COOLDOWN;         // Timer for data cooldown
    private int totalBeats = 4;                                     // Rounds of battle
    private int beatsPerRow = 4;                                    // Four for four-beat battles, otherwise eight
    private float beatThrob;                                        // Used to pulse beats against the music thump
    private float beatFlash;                                        // Beat flash flare-up
    private char[] diss;                                            // Current diss
    private char[] response;                                        // Current response
    private char[] backupDiss;                                      // Backup the diss so the tutorial can play its animations right
    private List<ComputerInput> computerInput;                      // Computer inputs for the current phase
    private int dissPoints;                                         // Great/Perfect/Good points
    private int dissInputs;                                         // Number of actual player inputs in either diss or response
    private int backupDissInputs;
    public int beatsOverride = 8;                                   // Beats in the debug override
    public float VOvolumeoverride = 1f;                             // Voice over volume in debug mode
    public float musicvolumeoverride = 1f;                          // Music volume override
    private DateTime startTime;
    private int allBeats = 0;                                       // Count of all beats played
    private int playerRound = 0;                                    // Round number for the computer to be able to choose its responses
    private int[] popBurnCounts;                                    // Usage counts of burn announcements
    private int[] popDissCounts;                                    // Usage counts of diss announcements
    private int[] popLameCounts;                                    // Usage counts of lame announcements

    // For high scores
    [Space]
    [Header("High Scores")]
    public TextMeshProUGUI newHighScore;                            // This'll be in the center of the screen when the player has finished the game
    public TextMeshProUGUI initialsText;                            // Initials input area
    private string initials = "AAA";                                // High score name
    public float letterBlinkSpeed;                                  // Initials blink speed
    private float letterBlinkTimer;                                 // How long the timer lasts
    private int currentHighScoreLetter;                             // Current high score input letter
    bool blink = false;                                             // Initials are blinking

    // Pause menu
    [Space]
    [Header("Pause Options")]
    public Image[] pausePointers;                                   // Pointers for pause menu
    public Sprite[] pointerSprite;                                  // Sprites to rotate pointers through
    private float pointerSpinSpeed;                                 // Pause pointer spin
    private float pausePointerTimer;                                // Pause pointer timer
    private int currentPausePointerSprite;                          // Current pause pointer sprite
    int pauseSelection = 0;                                         // Current pause pointer selection
    const int PAUSE_SELECTION_COUNT = 2;                            // Amount of pause selections

    // Pause selection values
    const int PAUSE_RESUME = 0;                                     // Resume option
    const int PAUSE_QUIT = 1;                                       // Quit option

    // Font assets
    public TMP_FontAsset topaz;                                     // Topaz font
    public TMP_FontAsset openDyslexic;                              // Open Dyslexic font
    private bool bCheat;                                            // Enables the lifebar damage keys outside debug mode
    private List<string> previousDiss = new List<string>();         // Previous diss song list

    /// <summary>
    /// Called when battle is ready for game to resume.
    /// </summary>
    private void Awake()
    {
        GameState.Load();                       // Load game state from external file

        // Initialize specials
        BattleFunctions.ResetSpecials();        // Resets the special visual flags

        // [DEBUG]
        if (debug)
        {
            // Override music and VO
            GameState.MusicVolume = musicvolumeoverride;
            GameState.VoiceVolume = VOvolumeoverride;

            tutorial = debugTutorial;               // Debug tutorial mode
            GameState.Mode = debugMode;             // Debug game mode
            GameState.MatchNumber = matchNumberOverride;    // Debug match number
        }

        // Fetch opponent from previous scene (if not debugging)
        if (GameState.Mode == GameMode.STORY_MODE)
        {
            if (GameState.PlayerTwo != null && !debug)
            {
                opponentType = GameState.PlayerTwo.Type;    // Battle is started from previous scene's GoToBattle() call
            }
        }
        else if (GameState.Mode == GameMode.VERSUS_MODE)
        {
            if (GameState.PlayerTwo != null && !debug)
            {
                opponentType = GameState.PlayerTwo.Type;    // Battle is started from previous scene's GoToBattle() call

                // [WARNING!]
                // This IF statement exists because of the unique Fulana
                // spawning code (not the new Fulana but the old one)
                // Basically if you instance a Fulana like I do when selecting
                // fighters, the variables wouldn't initialize correctly.
                // I artificially created new instances of the opponent
                // variable in order to setup up the old Fulana correctly,
                // but because of horrible error checking, the
                // Choose(Player)Type() method would close, making it
                // necessary to store whether or not the ALT flag is on.

                bool flagStore = GameState.PlayerTwo.AltCostume;         // Store the flag value

                switch (opponentType)
                {
                    case Fighter.FighterType.FULANA:
                        GameState.PlayerTwo = new Fulana(Fighter.Orientation.FACING_LEFT);
                        break;
                }

                // Accommodate non-alt fighters
                GameState.PlayerTwo.AltCostume = flagStore;
            }

            if (GameState.PlayerOne != null && !debug)
            {
                playerType = GameState.PlayerOne.Type;      // The Coming Attractions character select hijacking prevents this, but keep going for safety
            }
        }

        // Initialize character objects (should only really initialize in debug mode)
        if (GameState.PlayerOne == null || debug)
        {
            switch (playerType)
            {
                case Fighter.FighterType.TATSUFUMI:
                    GameState.PlayerOne = new Tatsufumi(Fighter.Orientation.FACING_RIGHT);
                    break;
                case Fighter.FighterType.DTRICK:
                    GameState.PlayerOne = new DTrick(Fighter.Orientation.FACING_RIGHT);
                    break;
                case Fighter.FighterType.BUNNY:
                    GameState.PlayerOne = new Bunny(Fighter.Orientation.FACING_RIGHT);
                    break;
                case Fighter.FighterType.FULANA:
                    GameState.PlayerOne = new Fulana(Fighter.Orientation.FACING_RIGHT);
                    break;
                case Fighter.FighterType.STAG:
                    GameState.PlayerOne = new Stag(Fighter.Orientation.FACING_RIGHT);
                    break;
                case Fighter.FighterType.SERGHEI:
                    GameState.PlayerOne = new Serghei(Fighter.Orientation.FACING_RIGHT);
                    break;
            }

            GameState.PlayerOne.AltCostume = p1Alt;         // [DEBUG] Player one alt costume
        }

        if (GameState.PlayerTwo == null || debug)
        {
            switch (opponentType)
            {
                case Fighter.FighterType.TATSUFUMI:
                    GameState.PlayerTwo = new Tatsufumi(Fighter.Orientation.FACING_LEFT);
                    break;
                case Fighter.FighterType.DTRICK:
                    GameState.PlayerTwo = new DTrick(Fighter.Orientation.FACING_LEFT);
                    break;
                case Fighter.FighterType.BUNNY:
                    GameState.PlayerTwo = new Bunny(Fighter.Orientation.FACING_LEFT);
                    break;
                case Fighter.FighterType.FULANA:
                    GameState.PlayerTwo = new Fulana(Fighter.Orientation.FACING_LEFT);
                    break;
                case Fighter.FighterType.STAG:
                    GameState.PlayerTwo = new Stag(Fighter.Orientation.FACING_LEFT);
                    break;
                case Fighter.FighterType.SERGHEI:
                    GameState.PlayerTwo = new Serghei(Fighter.Orientation.FACING_LEFT);
                    break;
            }

            GameState.PlayerTwo.AltCostume = p2Alt;         // [DEBUG] Player two alt costume
        }

        // Beat callbacks are registered here and removed in OnDestroy. Leaving one registered
        // would keep calling into a destroyed scene.
        Music.ManageBeatCallbackDelegate(Music_onBeatCallback, true);       // Sign up for callback, enabled
        Music.ManageBeatCallbackDelegate(Sound.OnBeatCallback, true);       // Player sound volume callback

        GameState.Paused = false;

        // Initialize fighters and set initial states
        GameState.PlayerOne.Initialize();
        GameState.PlayerTwo.Initialize();
    }

    /// <summary>
    /// Start of battle scene.
    /// Fade in, connect special canvases, setup fighters.
    /// </summary>
    private void Start()
    {
        // Battle start fade in
        Fade.FadeIn(0.5f, true, null);                              // No delegates needed after fade

        // Connect major canvas elements
        TextPop.SetCanvas(popCanvas);                               // Connect the floating text canvas
        Subtitle.SetCanvas(subtitleCanvas);                         // Connect floating subtitle canvas

        // UI elements
        if (GameState.PlayerOne != null && !debug)
        {
            // Normal
            playerOneLifeBar.HostFighter = GameState.PlayerOne;
            playerOneAvatar.Fighter = GameState.PlayerOne;
            p1SmallPortrait.HostFighter = GameState.PlayerOne;
        }
        else
        {
            // Debug
            playerOneAvatar.Fighter = GameState.PlayerOne;
            playerOneLifeBar.HostFighter = GameState.PlayerOne;
            p1SmallPortrait.HostFighter = GameState.PlayerOne;

            GameState.PlayerOne.AltCostume = p1Alt;
        }

        if (GameState.PlayerTwo != null && !debug)
        {
            playerTwoLifeBar.HostFighter = GameState.PlayerTwo;
            playerTwoAvatar.Fighter = GameState.PlayerTwo;
            p2SmallPortrait.HostFighter = GameState.PlayerTwo;
        }
        else
        {
            playerTwoAvatar.Fighter = GameState.PlayerTwo;
            playerTwoLifeBar.HostFighter = GameState.PlayerTwo;
            p2SmallPortrait.HostFighter = GameState.PlayerTwo;
        }

        // Story mode number of beats is based on round
        if (GameState.Mode == GameMode.STORY_MODE && !debug)
        {
            // Story beat counts depend on the match. A negative DifficultyModifier shortens match
            // 2 to 8 beats.
            switch(GameState.MatchNumber)
            {
                case 1:                                     // Stag only has eight beats
                    totalBeats = 8;
                    break;
                case 2:
                    // For Tatsufumi/Serghei matches, only version 1 uses 16 beats.
                    if (GameState.DifficultyModifier >= 0.0F)
                    {
                        totalBeats = 16;
                    }
                    else
                    {
                        totalBeats = 8;
                    }
                    
                    break;
                case 3:
                    totalBeats = 16;                        // All the other round 3's use the long roand
                    break;
                case 4:                                     // Round 4's
                    totalBeats = 16;                        // "
                    break;
                case 5:
                    totalBeats = 16;
                    break;
            }
        }
        else if (debug)
        {
            if (beatsOverride > 0)                          // This allows testing 16 beat matches
            {
                totalBeats = beatsOverride;                 // Debug beat count
            }
        }
        else                                                // Versus mode uses its configured beat count
        {
            totalBeats = GameState.VersusBeats;
        }

        // Right now, beats per row can only be four or eight
        if (totalBeats == 4)
        {
            beatsPerRow = 4;                                // Four beats
        }
        else
        {
            beatsPerRow = 8;                                // Eight beats per row
        }

        // Initialize diss arrays
        diss = new char[totalBeats];                        // Create diss array
        response = new char[totalBeats];                    // Create response array

        // Initialize action arrays
        if (GameState.Mode == GameMode.STORY_MODE)
        {
            // Only story mode builds the computer input list. The Computer* methods are only
            // reached in story mode, where this list exists.
            computerInput = new List<ComputerInput>();          // Create computer input list
        }

        // Pop count arrays for score calls
        popBurnCounts = new int[8];
        popDissCounts = new int[8];
        popLameCounts = new int[8];

        // Initialize pause text as hidden
        pauseText.gameObject.SetActive(false);                          // Hide the pause text

        // Calculate pointer spin speed based on music speed in current song
        pointerSpinSpeed = Sound.BPM / 60.0F / 16.0F;
        
        // Disable high score prompt
        newHighScore.enabled = false;
        initialsText.enabled = false;

        // Setup battle start delegates
        Fade.FadeIn(1.0f, true, SetStartState);
    }

    /// <summary>
    /// Called before battle scene begins loading outro.
    /// </summary>
    private void OnDestroy()
    {
        Music.ManageBeatCallbackDelegate(Music_onBeatCallback, false);      // Remove callback, disabled
        Music.ManageBeatCallbackDelegate(Sound.OnBeatCallback, false);          // Remove player sound volume callback

        // Release player two from memory
        if (GameState.Mode == GameMode.VERSUS_MODE && GameState.PlayerTwo != null)
        {
            GameState.PlayerTwo.ShutDown();

            switch (GameState.PlayerTwo.Type)
            {
                case Fighter.FighterType.BUNNY:
                    RuntimeManager.UnloadBank("Bunny");
                    Bunny.loadedBank = false;
                    break;
                case Fighter.FighterType.TATSUFUMI:
                    RuntimeManager.UnloadBank("Tatsufumi");
                    Tatsufumi.loadedBank = false;
                    break;
                case Fighter.FighterType.DTRICK:
                    RuntimeManager.UnloadBank("Dietrich");
                    DTrick.loadedBank = false;
                    break;
                case Fighter.FighterType.FULANA:
                    RuntimeManager.UnloadBank("Fulana");
                    Fulana.loadedBank = false;
                    break;
                case Fighter.FighterType.SERGHEI:
                    RuntimeManager.UnloadBank("Serghei");
                    Serghei.loadedBank = false;
                    break;
                case Fighter.FighterType.STAG:
                    RuntimeManager.UnloadBank("Stag");
                    Stag.loadedBank = false;
                    break;
            }
        }
    }

    /// <summary>
    /// Called from Fade's delegate.
    /// Changes battle state to start battle.
    /// </summary>
    public void SetStartState()
    {
        battleState = BattleState.FADE_IN;
    }

    /// <summary>
    /// Called every frame while battle is running.
    /// </summary>
    private void Update()
    {
        // spamGuard is clamped to exactly zero so that the "spamGuard == 0.0F" checks below can
        // succeed. An overshoot below zero would lock out those inputs.
        if (spamGuard > 0.0F)
        {
            spamGuard -= Time.deltaTime;
            if (spamGuard < 0.0F)
            {
                spamGuard = 0.0F;
            }
        }

        // Handle pausing
        if (GameState.Paused)
        {
            // Pointer spin
            if (pausePointerTimer > 0.0F)
            {
                pausePointerTimer -= Time.deltaTime;
                if (pausePointerTimer <= 0.0F)
                {
                    currentPausePointerSprite++;
                    if (currentPausePointerSprite > 3)
                    {
                        currentPausePointerSprite = 0;
                    }

                    // Both pointers share one sprite frame, so the hidden pointer is already in
                    // step when it is shown.
                    pausePointers[0].sprite = pointerSprite[currentPausePointerSprite];
                    pausePointers[1].sprite = pointerSprite[currentPausePointerSprite];
                    pausePointerTimer = pointerSpinSpeed;
                }
            }

            if (Input.GetKeyDown(KeyCode.Escape) && spamGuard == 0.0F)             // Unpause, ignore browser quit key
            {
                spamGuard = STATE_CHANGE_COOLDOWN;
                Music.Cancel();
                GameState.Paused = false;
                pauseText.gameObject.SetActive(false);
            }
            else if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.DownArrow))
            {
                Music.Cursor();

                // Initial setup
                pausePointers[pauseSelection].enabled = false;         // Turn off last


                // Stick to the two options
                pauseSelection++;
                if (pauseSelection >= PAUSE_SELECTION_COUNT)
                {
                    pauseSelection = 0;
                }

                pausePointers[pauseSelection].enabled = true;          // Turn on new
            }
            else if (Input.GetKeyDown(KeyCode.Return) && battleState != BattleState.INIT && spamGuard == 0.0F)
            {
                switch (pauseSelection)
                {
                    case PAUSE_RESUME:
                        spamGuard = STATE_CHANGE_COOLDOWN;
                        Music.Cancel();
                        GameState.Paused = false;
                        pauseText.gameObject.SetActive(false);
                        break;
                    case PAUSE_QUIT:
                        spamGuard = STATE_CHANGE_COOLDOWN;
                        battleState = BattleState.INIT;
                        Music.Cancel();
                        GameState.PlayerOne.ShutDown();
                        TitleManager.firstVisit = false;     // Prevent any accidental Coming Attractions instances
                        GameState.GoToTitle();
                        break;
                }
            }
            else if (Input.GetKeyDown(KeyCode.Backslash))
            {
                bCheat = !bCheat;
                if (bCheat)
                {
                    Music.Confirm();
                }
                else
                {
                    Music.Cancel();
                }
            }

            return;
        }
        else
        {
            // Update sound here
            Sound.Update();

            // Escape cannot pause during initials entry, which reads the keyboard for letters.
            if (Input.GetKeyDown(KeyCode.Escape) && battleState != BattleState.HIGH_SCORE_ENTRY)
            {
                spamGuard = STATE_CHANGE_COOLDOWN;
                Music.Cancel();
                GameState.Paused = true;
                pauseText.gameObject.SetActive(true);
                pausePointers[0].enabled = true;
                pausePointers[1].enabled = false;
                pausePointerTimer = pointerSpinSpeed;
            }
            // Check for skip diss prompt
            // When in tutorial, the only diss that can be skipped is the diss prompt in the intro
            else if (GameState.Mode == GameMode.STORY_MODE && Input.GetKeyDown(KeyCode.Return) && (!tutorial || debug) && spamGuard == 0.0F)
            {
                if ((!beatWindow.Ready || beatWindow.Terminated) && !dissPrompt.opening && !dissPrompt.terminated && 
                    !dissPrompt.open && TextpopsTerminated)
                {
                    spamGuard = STATE_CHANGE_COOLDOWN;
                    GameState.PlayerOne.HaltCurrentQuote();
                    GameState.PlayerTwo.HaltCurrentQuote();
                }
            }
            else if (GameState.Mode == GameMode.VERSUS_MODE && InputDetect.PlayerOne != null && InputDetect.PlayerTwo != null &&
                InputDetect.PlayerOne[InputDetect.INPUT_COMMIT].IsDown && spamGuard == 0.0F)
            {
                if ((!beatWindow.Ready || beatWindow.Terminated) && !dissPrompt.opening && !dissPrompt.terminated &&
                    !dissPrompt.open && TextpopsTerminated)
                {
                    spamGuard = STATE_CHANGE_COOLDOWN;
                    GameState.PlayerOne.HaltCurrentQuote();
                }
            }
            else if (GameState.Mode == GameMode.VERSUS_MODE && InputDetect.PlayerTwo != null && InputDetect.PlayerTwo[InputDetect.INPUT_COMMIT].IsDown &&
                spamGuard == 0.0F)
            {
                if ((!beatWindow.Ready || beatWindow.Terminated) && !dissPrompt.opening && !dissPrompt.terminated &&
                    !dissPrompt.open && TextpopsTerminated)
                {
                    spamGuard = STATE_CHANGE_COOLDOWN;
                    GameState.PlayerTwo.HaltCurrentQuote();
                }
            }
            else if (GameState.Mode == GameMode.VERSUS_MODE && InputDetect.PlayerTwo == null && Input.GetKeyDown(KeyCode.Return) && spamGuard == 0.0F)
            {
                if ((!beatWindow.Ready || beatWindow.Terminated) && !dissPrompt.opening && !dissPrompt.terminated &&
                    !dissPrompt.open && TextpopsTerminated)
                {
                    spamGuard = STATE_CHANGE_COOLDOWN;
                    GameState.PlayerOne.HaltCurrentQuote();
                    GameState.PlayerTwo.HaltCurrentQuote();
                }
            }
            else
            {
                // [DEBUG]
                // Inflict lifebar damage on player two
                if (Input.GetKeyDown(KeyCode.F8) && (debug || bCheat))
                {
                    playerTwoLifeBar.ApplyDamage(350.0F);
                    battleState = BattleState.PLAYER_ONE_DISS;
                }
                else if (Input.GetKeyDown(KeyCode.F9) && (debug || bCheat))
                {
                    playerOneLifeBar.ApplyDamage(350.0F);
                    battleState = BattleState.PLAYER_TWO_DISS;
                }
                else if (Input.GetKeyDown(KeyCode.F10) && (debug || bCheat))
                {
                    playerTwoLifeBar.ApplyDamage(250.0F);
                }
                else if (Input.GetKeyDown(KeyCode.F11) && (debug || bCheat))
                {
                    playerOneLifeBar.ApplyDamage(250.0F);
                }
            }
        }

        switch (battleState)
        {
            #region Fade In
            case BattleState.FADE_IN:
                stateChangeTimer -= Time.deltaTime;

                // Play diss introductions
                if (stateChangeTimer <= 0.0F)
                {
                    // Tutorial battle
                    if (tutorial)
                    {
                        battleState = BattleState.PLAYER_TWO_ACT;       // Bypass player one diss in tutorial mode
                        tutorialWindow.OpenTutorialWindow(0);
                        beatNumber = 0;                                 // These values are needed to fire the beats and play the dissing
                        dissPoints = 0;
                        dissInputs = 0;
                        for (int i = 0; i < totalBeats; i++)
                        {
                            diss[i] = ' ';
                        }

                        BattleFunctions.GenerateComputerAction(totalBeats, computerInput, true);
                    }
                    else
                    {
                        // Version 1 echo system
                        if (GameState.Mode == GameMode.STORY_MODE && (GameState.PlayerOne.Type == Fighter.FighterType.SERGHEI && GameState.PlayerTwo.Type == Fighter.FighterType.DTRICK))
                        {
                            // For these three story pairings, player two speaks the opening line
                            // first. PLAYER_ONE_INTRO then makes the same swap in reverse, so each
                            // fighter still gets exactly one intro.
                            GameState.PlayerTwo.PlayIntro(GameState.PlayerOne);     // Invert playback order
                        }
                        else if (GameState.Mode == GameMode.STORY_MODE && (GameState.PlayerOne.Type == Fighter.FighterType.BUNNY && GameState.PlayerTwo.Type == Fighter.FighterType.TATSUFUMI))
                        {
                            GameState.PlayerTwo.PlayIntro(GameState.PlayerOne);     // Invert playback order
                        }
                        else if (GameState.Mode == GameMode.STORY_MODE && (GameState.PlayerOne.Type == Fighter.FighterType.DTRICK && GameState.PlayerTwo.Type == Fighter.FighterType.FULANA))
                        {
                            GameState.PlayerTwo.PlayIntro(GameState.PlayerOne);     // Invert playback order
                        }
                        else
                        {
                            GameState.PlayerOne.PlayIntro(GameState.PlayerTwo);
                        }

                        battleState = BattleState.PLAYER_ONE_INTRO;
                        stateChangeTimer = STATE_CHANGE_COOLDOWN;
                    }
                }
                break;
            #endregion

            #region Player One Introduction
            case BattleState.PLAYER_ONE_INTRO:
                // Wait until both players are done playing animations and talking before continuing
                if (GameState.PlayerOne.DoneTalking && GameState.PlayerTwo.DoneTalking && GameState.PlayerOne.DoneAnimating)
                {
                    // Set animations back to idle
                    if (GameState.PlayerOne.Animation == Fighter.AnimationType.DISS)
                    {
                        GameState.PlayerOne.ChangeAnimation(Fighter.AnimationType.IDLE, Fighter.LoopType.LOOP);
                    }

                    if (GameState.PlayerTwo.Animation == Fighter.AnimationType.DISS)
                    {
                        GameState.PlayerTwo.ChangeAnimation(Fighter.AnimationType.IDLE, Fighter.LoopType.LOOP);
                    }

                    stateChangeTimer -= Time.deltaTime;

                    if (stateChangeTimer <= 0.0F)
                    {
                        // Version 1 echo system
                        if (GameState.Mode == GameMode.STORY_MODE && (GameState.PlayerOne.Type == Fighter.FighterType.SERGHEI && GameState.PlayerTwo.Type == Fighter.FighterType.DTRICK))
                        {
                            GameState.PlayerOne.PlayIntro(GameState.PlayerTwo);     // Invert playback order
                        }
                        else if (GameState.Mode == GameMode.STORY_MODE && (GameState.PlayerOne.Type == Fighter.FighterType.BUNNY && GameState.PlayerTwo.Type == Fighter.FighterType.TATSUFUMI))
                        {
                            GameState.PlayerOne.PlayIntro(GameState.PlayerTwo);     // Invert playback order
                        }
                        else if (GameState.Mode == GameMode.STORY_MODE && (GameState.PlayerOne.Type == Fighter.FighterType.DTRICK && GameState.PlayerTwo.Type == Fighter.FighterType.FULANA))
                        {
                            GameState.PlayerOne.PlayIntro(GameState.PlayerTwo);     // Invert playback order
                        }
                        else
                        {
                            GameState.PlayerTwo.PlayIntro(GameState.PlayerOne);
                        }

                        battleState = BattleState.PLAYER_TWO_INTRO;
                        stateChangeTimer = STATE_CHANGE_COOLDOWN;
                    }
                }
                break;
            #endregion

            #region Player Two Introduction
            case BattleState.PLAYER_TWO_INTRO:
                // Wait until both players are done playing animations and talking before continuing
                if (GameState.PlayerOne.DoneTalking && GameState.PlayerTwo.DoneTalking && GameState.PlayerTwo.DoneAnimating) {
                    // Set animations back to idle
                    if (GameState.PlayerOne.Animation == Fighter.AnimationType.DISS)
                    {
                        GameState.PlayerOne.ChangeAnimation(Fighter.AnimationType.IDLE, Fighter.LoopType.LOOP);
                    }

                    if (GameState.PlayerTwo.Animation == Fighter.AnimationType.DISS)
                    {
                        GameState.PlayerTwo.ChangeAnimation(Fighter.AnimationType.IDLE, Fighter.LoopType.LOOP);
                    }

                    stateChangeTimer -= Time.deltaTime;

                    if (stateChangeTimer <= 0.0F)
                    {
                        // Story mode special intros
                        if (GameState.Mode == GameMode.STORY_MODE && !bunnyTatsufumiHack)
                        {
                            // Tatsufumi's vs. Bunny crossover gag overrides every other diss song
                            if ((GameState.PlayerOne.Type == Fighter.FighterType.TATSUFUMI && GameState.PlayerTwo.Type == Fighter.FighterType.BUNNY) ||
                                (GameState.PlayerOne.Type == Fighter.FighterType.BUNNY && GameState.PlayerTwo.Type == Fighter.FighterType.TATSUFUMI))
                            {
                                bunnyTatsufumiHack = true;
                                // Player one takes prescendence
                                if (GameState.PlayerOne.Type == Fighter.FighterType.TATSUFUMI)
                                {
                                    ((Tatsufumi)GameState.PlayerOne).PlayIntroHack();
                                }
                                else
                                {
                                    ((Tatsufumi)GameState.PlayerTwo).PlayIntroHack();
                                }

                                // The break leaves the state at PLAYER_TWO_INTRO, so the same wait
                                // runs again on the next frame. The flag set above stops the
                                // special intro from replaying, and the battle then continues to
                                // the "GET READY" pop.
                                break;
                            }
                        }

                        if (GameState.Mode == GameMode.STORY_MODE && !SergheiDtrickHack)
                        {
                            if ((GameState.PlayerOne.Type == Fighter.FighterType.SERGHEI && GameState.PlayerTwo.Type == Fighter.FighterType.DTRICK) ||
                                (GameState.PlayerOne.Type == Fighter.FighterType.DTRICK && GameState.PlayerTwo.Type == Fighter.FighterType.SERGHEI))
                            {
                                SergheiDtrickHack = true;

                                // Player one takes prescendence
                                if (GameState.PlayerOne.Type == Fighter.FighterType.DTRICK)
                                {
                                    ((DTrick)GameState.PlayerOne).PlayIntroHack();
                                }
                                else
                                {
                                    ((DTrick)GameState.PlayerTwo).PlayIntroHack();
                                }
                                break;
                            }
                        }

                        new TextPop("GET READY TO SLAM!", new Vector2(0.0F, 0.0F), Orange, 0.2F,
                            0.08F, 2.0F, 0.75F, TextPop.PopType.READY);

                        battleState = BattleState.GET_HYPE;
                        stateChangeTimer = STATE_CHANGE_COOLDOWN;
                    }
                }
                break;
            #endregion

            #region Get Hype
            case BattleState.GET_HYPE:
                // Wait until the text is finished playing
                if (TextpopsTerminated)
                {
                    // Get player input for hyping the next beats
                    if (GameState.Mode == GameMode.STORY_MODE || (GameState.Mode == GameMode.VERSUS_MODE && GameState.PlayerOneLostVersus))
                    {
                        if (!dissPrompt.opening && !dissPrompt.terminated && !dissPrompt.open)
                        {
                            if (!tutorial || (tutorial && !tutorialWindow.IsOpen && tutorialWindow.Terminated))
                            {
                                dissPrompt.Open(true, false);                               // Hype for player one
                            }
                        }
                        else if (dissPrompt.terminated && allBeats % 4 == 0)
                        {
                            beatWindow.ResetWindow();
                            battleState = BattleState.PLAYER_ONE_ACT;
                            stateChangeTimer = STATE_CHANGE_COOLDOWN;

                            if (totalBeats == 16)
                            {
                                beatWindow.Open(2, totalBeats, true);  // Beat window player one
                            }
                            else
                            {
                                beatWindow.Open(1, totalBeats, true);  // Beat window player one
                            }  
                        }
                    }
                    else if (!dissPrompt.opening && !dissPrompt.terminated && !dissPrompt.open)
                    {
                        if (!tutorial || (tutorial && !tutorialWindow.IsOpen && tutorialWindow.Terminated))
                        {
                            dissPrompt.Open(false, false);                              // Hype for player two
                        }
                    }
                    else if (dissPrompt.terminated && allBeats % 4 == 0)
                    {
                        beatWindow.ResetWindow();
                        battleState = BattleState.PLAYER_TWO_ACT;
                        stateChangeTimer = STATE_CHANGE_COOLDOWN;

                        if (totalBeats == 16)
                        {
                            beatWindow.Open(2, totalBeats, false);     // Beat window player two
                        }
                        else
                        {
                            beatWindow.Open(1, totalBeats, false);     // Beat window player two
                        }
                    }

                    // A negative start delays the count-in, since input is only read from beat 4
                    // onwards. For example, with delayBeats 2, input begins six beats after the
                    // reset.
                    beatNumber = -delayBeats;
                    dissPoints = 0;
                    dissInputs = 0;
                    for (int i = 0; i < totalBeats; i++)
                    {
                        diss[i] = ' ';
                    }
                }
                break;
            #endregion

            #region Player One Act
            case BattleState.PLAYER_ONE_ACT:
                if (!tutorial || (tutorial && !tutorialWindow.IsOpen && tutorialWindow.Terminated && GameState.PlayerTwo.DoneAnimating && GameState.PlayerTwo.DoneTalking))
                {
                    // When beat window is not enabled or done being terminated, prepare for it
                    if (!beatWindow.Ready && !beatWindow.Terminated)
                    {
                        Transform[] children = popCanvas.GetComponentsInChildren<Transform>();
                        if (children.Length <= 1)
                        {
                            // Clear HYPE
                            if (!dissPrompt.opening && !dissPrompt.terminated && !dissPrompt.open)
                            {
                                if (!tutorial || (tutorial && !tutorialWindow.IsOpen && tutorialWindow.Terminated))
                                {
                                    dissPrompt.Open(true, false);       // Hype for player one
                                }
                            }
                            else
                            {
                                if (dissPrompt.terminated && allBeats % 4 == 0)
                                {
                                    // Beat wndow remapping
                                    if (totalBeats == 16)
                                    {
                                        beatWindow.Open(2, totalBeats, true);
                                    }
                                    else
                                    {
                                        beatWindow.Open(1, totalBeats, true); // Beat window player one                                      
                                    }

                                    beatNumber = -delayBeats;    // Make this negative to create a delay in when player one gets assigned beats (versus mode only)
                                }
                            }
                        }
                    }
                    else if (beatWindow.Ready)
                    {
                        dissPrompt.terminated = false;      // Reset high five flag
                        PlayerAction();
                        spamGuard = STATE_CHANGE_COOLDOWN;
                    }
                    else if (beatWindow.Terminated)       // Beat window is terminated, prep for next phase
                    {
                        // No damage for tutorial
                        if (tutorial)
                        {
                            // The tutorial forces the input count above the three-input floor.
                            // This keeps tutorial damage from being rejected for having too few
                            // presses.
                            dissInputs = 6;                 // Increase this past three so at least player input is recognized in the game
                        }

                        int damage = BattleFunctions.Damage(dissInputs, dissPoints, true, false, diss, previousDiss);

                        Debug.Log("Diss power: " + dissPoints + " divided by diss inputs: " + dissInputs);

                        // A diss needs both a Damage result of at least GOOD_ENOUGH_POINTS (40)
                        // and at least three real inputs to land. Otherwise it plays as a flub.
                        // The retort states check only the damage value, because the inputs there
                        // are the copied diss letters.
                        if (damage < GOOD_ENOUGH_POINTS || dissInputs < 3)
                        {
                            BattleFunctions.PlayFlub(true, playerOneLifeBar, playerTwoLifeBar);
                        }
                        else
                        {
                            GameState.PlayerOne.SetEmotion(Fighter.PortraitEmotion.HAPPY);
                            GameState.PlayerOne.PlayInsult(GameState.PlayerTwo, false);
                        }

                        // Clear out tutorial window before going to next phase
                        tutorialWindow.ResetTutorialWindow();

                        // Restore window
                        beatWindow.ResetWindow();
                        battleState = BattleState.PLAYER_ONE_DISS;
                        stateChangeTimer = STATE_CHANGE_COOLDOWN;
                    }
                }
                break;
            #endregion

            #region Player One Diss
            case BattleState.PLAYER_ONE_DISS:
                // Wait until both players are done animating
                if (GameState.PlayerOne.DoneTalking && GameState.PlayerOne.DoneAnimating) {
                    // Clear out tutorial window before going to next phase
                    tutorialWindow.ResetTutorialWindow();

                    // ProcessSpecial must run before P1Special is read two lines down, because
                    // that read depends on the diss just played.
                    BattleFunctions.ProcessSpecial(diss, true, false, previousDiss);

                    // Deal player two damage
                    int damage = BattleFunctions.Damage(dissInputs, dissPoints, true, false, diss, previousDiss);
                    // P1Special is a percentage set by ProcessSpecial, so 100 leaves damage
                    // unchanged. For example, with damage 80, P1Special 120, Defense 1.0 and
                    // Attack 1.0, the lifebar loses 80 × 1.2 = 96.
                    float percentageDivisor = BattleFunctions.P1Special / 100.0F;

                    // Handle special effect
                    if ((!tutorial && damage >= GOOD_ENOUGH_POINTS && dissInputs >= 3) ||
                        (tutorial && damage >= GOOD_POINTS && dissInputs >= 3))
                    {
                        playerTwoLifeBar.ApplyDamage((damage * percentageDivisor) * GameState.PlayerTwo.Defense *
                            GameState.PlayerOne.Attack);     // Round history diss does more damage
                    }

                    // Display damage results
                    new TextPop(AnnouncerResult(damage, false), new Vector2(P1_ANNOUNCEMENT_X, PLAYER_ANNOUNCEMENT_HEIGHT), Green, 0.18F, 0.06F,
                        WIN_ANNOUNCEMENT_SIZE, SMALL_TOPAZ_ANNOUNCEMENT, TextPop.PopType.FEEDBACK_GREEN);

                    // Return player one to idle
                    GameState.PlayerOne.SetEmotion(Fighter.PortraitEmotion.NEUTRAL);
                    if (GameState.PlayerOne.Animation == Fighter.AnimationType.DISS)
                    {
                        GameState.PlayerOne.ChangeAnimation(Fighter.AnimationType.IDLE, Fighter.LoopType.LOOP);
                    }

                    // The diss is recorded only after Damage has used previousDiss, so this
                    // round's pattern is not compared against itself. Repeats are judged on the
                    // next round.
                    previousDiss.Add(StrippedDiss(diss));

                    playerRound++;

                    // Check for death
                    if (playerTwoLifeBar.Dead)
                    {
                        new TextPop("YOU GOT TOLD", new Vector2(P2_ANNOUNCEMENT_X, PLAYER_ANNOUNCEMENT_HEIGHT), Color.red, 0.18F, 0.6F, 2.0F, 0.5F, TextPop.PopType.FEEDBACK_RED);
                        GameState.PlayerOne.SetEmotion(Fighter.PortraitEmotion.HAPPY);
                        GameState.PlayerTwo.SetEmotion(Fighter.PortraitEmotion.ANGRY);
                        GameState.PlayerTwo.PlayDefeat();
                        battleState = BattleState.LOSER_OUTRO;
                        stateChangeTimer = STATE_CHANGE_COOLDOWN;
                    }
                    else
                    {
                        if (tutorial)
                        {
                            // Check for FLUB
                            if (damage < GOOD_POINTS)
                            {
                                // Let the player try again
                                beatNumber = 0;                             // These values are needed to fire the beats and play the dissing
                                dissPoints = 0;
                                dissInputs = 0;
                                for (int i = 0; i < totalBeats; i++)
                                {
                                    diss[i] = ' ';
                                }

                                tutorialWindow.OpenTutorialWindow(5);
                                beatWindow.ResetWindow();
                                battleState = BattleState.PLAYER_ONE_ACT;
                            }
                            // Hamp blocked
                            else if (dissInputs <= 3)
                            {
                                // Let the player try again
                                beatNumber = 0;                             // These values are needed to fire the beats and play the dissing
                                dissPoints = 0;
                                dissInputs = 0;
                                for (int i = 0; i < totalBeats; i++)
                                {
                                    diss[i] = ' ';
                                }

                                tutorialWindow.OpenTutorialWindow(6);
                                beatWindow.ResetWindow();
                                battleState = BattleState.PLAYER_ONE_ACT;
                            }
                            // Good hit
                            else
                            {
                                // Player two animations and text disabled from deaf reactions due to the Dtrick problem

                                GameState.PlayerTwo.SetEmotion(Fighter.PortraitEmotion.ANGRY, 2000);      // Show intense embarrassment in this tutorial
                                GameState.PlayerTwo.PlayHurt(GameState.PlayerOne, damage);
                                tutorialWindow.OpenTutorialWindow(7);
                                beatWindow.ResetWindow();
                                // A successful tutorial diss goes straight to the outro, skipping
                                // the computer's reaction and retort.
                                battleState = BattleState.LOSER_OUTRO;          // Special case to skip retort and the beat window is finished
                            }
                        }
                        else
                        {
                            if (damage < GOOD_ENOUGH_POINTS)
                            {
                                GameState.PlayerTwo.SetEmotion(Fighter.PortraitEmotion.ANGRY, 1);     // Ignore normal animations and text
                            }
                            else
                            {
                                GameState.PlayerTwo.SetEmotion(Fighter.PortraitEmotion.ANGRY, 2);        // May have been embarrassed previously, remove it because of this
                                GameState.PlayerTwo.PlayHurt(GameState.PlayerOne, damage);               // Hurt animation and text
                            }

                            // Clear beat window
                            beatWindow.ResetWindow();
                            tutorialWindow.ResetTutorialWindow();
                            battleState = BattleState.PLAYER_TWO_REACT;
                            stateChangeTimer = STATE_CHANGE_COOLDOWN;

                            if (GameState.Mode == GameMode.STORY_MODE)
                            {
                                BattleFunctions.GenerateComputerResponse(computerInput, playerRound, diss, previousDiss);
                            }
                        }
                                                                 
                        // Before the response phase, dissInputs is rebuilt as the number of
                        // lettered beats in the diss. Retort damage is then measured against how
                        // many letters there were to copy, not against the retorter's own presses.
                        beatNumber = -delayBeats;                                  // These values are needed to fire the beats
                        dissPoints = 0;
                        dissInputs = 0;
                        for (int i = 0; i < totalBeats; i++)
                        {
                            // Every response slot is reset to '.', the unanswered marker that the
                            // reaction code tests for.
                            response[i] = '.';                              // Clear the responses in this phase
                            if (diss[i] != '.' && diss[i] != ' ')
                            {
                                dissInputs++;                               // Count diss inputs
                            }
                        }
                    }
                }

                break;
            #endregion

            #region Player Two React
            case BattleState.PLAYER_TWO_REACT:
                // When beat window is not enabled or done being terminated, prepare for it
                if (!beatWindow.Ready && !beatWindow.Terminated && GameState.PlayerTwo.DoneTalking && GameState.PlayerTwo.DoneAnimating)
                {
                    // Clear HYPE
                    if (TextpopsTerminated)
                    {
                        if (!dissPrompt.opening && !dissPrompt.terminated && !dissPrompt.open)
                        {
                            if (!tutorial || (tutorial && !tutorialWindow.IsOpen && tutorialWindow.Terminated))
                            {
                                dissPrompt.Open(false, true);       // Hype for player two
                            }
                        }
                        else
                        {
                            if (dissPrompt.terminated && allBeats % 4 == 0)
                            { 
                                // Start beat window
                                if (totalBeats == 16)
                                {
                                    beatWindow.Open(2, totalBeats, false);         // Beat window player two
                                }
                                else
                                {
                                    beatWindow.Open(1, totalBeats, false);         // Beat window player two
                                }

                                beatNumber = 0;
                            }
                        }
                    }
                }
                // Start beat window
                else if (beatWindow.Ready)
                {
                    dissPrompt.terminated = false;                  // Reset high five flag
                    if (GameState.Mode == GameMode.STORY_MODE)
                    {
                        ComputerReaction();
                    }
                    else
                    {
                        PlayerReaction();
                    }

                    spamGuard = STATE_CHANGE_COOLDOWN;
                }
                // Beat window is terminated, prep for next phase
                else if (beatWindow.Terminated)
                {
                    // Replay a diss
                    int damage = BattleFunctions.Damage(dissInputs, dissPoints, false, true, response, previousDiss);
                    if (damage < GOOD_ENOUGH_POINTS)
                    {
                        BattleFunctions.PlayFlub(false, playerOneLifeBar, playerTwoLifeBar);
                    }
                    else
                    {
                        GameState.PlayerTwo.SetEmotion(Fighter.PortraitEmotion.HAPPY);
                        GameState.PlayerTwo.PlayInsult(GameState.PlayerOne, true);
                    }
                        
                    // Restore window
                    beatWindow.ResetWindow();
                    battleState = BattleState.PLAYER_TWO_RETORT;
                    stateChangeTimer = STATE_CHANGE_COOLDOWN;
                }

                break;
            #endregion

            #region Player Two Retort
            case BattleState.PLAYER_TWO_RETORT:
                if (GameState.PlayerTwo.DoneTalking && GameState.PlayerTwo.DoneAnimating)
                {
                    BattleFunctions.ProcessSpecial(response, false, true, previousDiss);

                    // Deal player one damage
                    int damage = BattleFunctions.Damage(dissInputs, dissPoints, false, true, response, previousDiss);
                    float percentageDivisor = BattleFunctions.P2Special / 100.0F;

                    if (damage >= GOOD_ENOUGH_POINTS)
                    {
                        // Retorts use RetortAttack instead of Attack, and they do not need three
                        // inputs.
                        playerOneLifeBar.ApplyDamage((damage * percentageDivisor) * GameState.PlayerOne.Defense *
                            GameState.PlayerTwo.RetortAttack);           // Round history diss does more damage
                    }
                    
                    // Display damage results
                    new TextPop(AnnouncerResult(damage, true), new Vector2(P2_ANNOUNCEMENT_X, PLAYER_ANNOUNCEMENT_HEIGHT), Green, 0.18F, 0.6F,
                        WIN_ANNOUNCEMENT_SIZE, SMALL_TOPAZ_ANNOUNCEMENT, TextPop.PopType.FEEDBACK_GREEN);

                    // Return player two to idle
                    GameState.PlayerTwo.SetEmotion(Fighter.PortraitEmotion.NEUTRAL);
                    if (GameState.PlayerTwo.Animation == Fighter.AnimationType.DISS)
                    {
                        GameState.PlayerTwo.ChangeAnimation(Fighter.AnimationType.IDLE, Fighter.LoopType.LOOP);
                    }

                    // Check for death
                    if (playerOneLifeBar.Dead)
                    {
                        new TextPop("YOU GOT TOLD", new Vector2(P1_ANNOUNCEMENT_X, PLAYER_ANNOUNCEMENT_HEIGHT), Color.red, 0.18F, 0.6F, 2.0F, 0.5F, TextPop.PopType.FEEDBACK_RED);
                        GameState.PlayerTwo.SetEmotion(Fighter.PortraitEmotion.HAPPY);
                        GameState.PlayerOne.SetEmotion(Fighter.PortraitEmotion.ANGRY);
                        GameState.PlayerOne.PlayDefeat();
                        battleState = BattleState.LOSER_OUTRO;
                        stateChangeTimer = STATE_CHANGE_COOLDOWN;
                    }
                    else
                    {
                        if (damage >= GOOD_ENOUGH_POINTS)
                        {
                            GameState.PlayerOne.SetEmotion(Fighter.PortraitEmotion.ANGRY, 2);        // May have been embarrassed previously, remove it because of this
                            GameState.PlayerOne.PlayHurt(GameState.PlayerTwo, damage);                  // Hurt animation and text
                        }
                        else
                        {
                            GameState.PlayerOne.SetEmotion(Fighter.PortraitEmotion.HAPPY, 2);        // May have been embarrassed previously, remove it because of this
                        }

                        // Clear beat window
                        beatWindow.ResetWindow();
                        battleState = BattleState.PLAYER_TWO_ACT;
                        stateChangeTimer = STATE_CHANGE_COOLDOWN;

                        if (GameState.Mode == GameMode.STORY_MODE)
                        {
                            BattleFunctions.GenerateComputerAction(totalBeats, computerInput, tutorial);    // Generate ideas for this phase in tutorial mode
                        }

                        beatNumber = -delayBeats;                                  // These values are needed to fire the beats
                        dissPoints = 0;
                        dissInputs = 0;

                        for (int i = 0; i < totalBeats; i++)
                        {
                            diss[i] = ' ';                              // Clear the responses in this phase
                        }
                    }
                }
                break;
            #endregion

            #region Player Two Act
            case BattleState.PLAYER_TWO_ACT:
                // Wait for the player to stop talking mid-diss
                if (!tutorial || (tutorial && !tutorialWindow.IsOpen && tutorialWindow.Terminated))
                {
                    // When beat window is not enabled or done being terminated, prepare for it
                    if (!beatWindow.Ready && !beatWindow.Terminated && GameState.PlayerOne.DoneTalking && GameState.PlayerOne.DoneAnimating)
                    {
                        if (TextpopsTerminated)
                        {
                            // Clear HYPE
                            if (!dissPrompt.opening && !dissPrompt.terminated && !dissPrompt.open)
                            {
                                if (!tutorial || (tutorial && !tutorialWindow.IsOpen && tutorialWindow.Terminated))
                                {
                                    dissPrompt.Open(false, false);      // Hype for player two
                                }
                            }
                            else
                            {
                                if (dissPrompt.terminated && allBeats % 4 == 0)
                                {
                                    // Start beat window
                                    if (totalBeats == 16)
                                    {
                                        beatWindow.Open(2, totalBeats, false);         // Beat window player two
                                    }
                                    else
                                    {
                                        beatWindow.Open(1, totalBeats, false);         // Beat window player two
                                    }
  
                                    beatNumber = -delayBeats;                    // Make this negative to create a delay in when player two gets assigned beats (versus mode only)
                                }
                            }
                        }
                    }
                    // Start beat window
                    else if (beatWindow.Ready)
                    {
                        dissPrompt.terminated = false;                  // Reset high five flag
                        if (GameState.Mode == GameMode.STORY_MODE)
                        {
                            ComputerAction();
                        }
                        else
                        {
                            PlayerAction();
                        }

                        spamGuard = STATE_CHANGE_COOLDOWN;
                    }
                    // Beat window is terminated, prep for next phase
                    else if (beatWindow.Terminated)
                    {
                        int damage = BattleFunctions.Damage(dissInputs, dissPoints, false, false, diss, previousDiss);
   
                        if (damage < GOOD_ENOUGH_POINTS || dissInputs < 3)
                        {
                            BattleFunctions.PlayFlub(false, playerOneLifeBar, playerTwoLifeBar);
                        }
                        else
                        {
                            GameState.PlayerTwo.SetEmotion(Fighter.PortraitEmotion.HAPPY);
                            GameState.PlayerTwo.PlayInsult(GameState.PlayerOne, false);
                        }

                        // Restore window
                        beatWindow.ResetWindow();
                        tutorialWindow.ResetTutorialWindow();
                        battleState = BattleState.PLAYER_TWO_DISS;
                        stateChangeTimer = STATE_CHANGE_COOLDOWN;
                    }
                }

                break;
            #endregion

            #region Player Two Diss
            case BattleState.PLAYER_TWO_DISS:
                // Wait until both players are done animating
                if (GameState.PlayerTwo.DoneTalking && GameState.PlayerTwo.DoneAnimating) 
                {
                    BattleFunctions.ProcessSpecial(diss, false, false, previousDiss);

                    // Deal player one damage
                    int damage = BattleFunctions.Damage(dissInputs, dissPoints, false, false, diss, previousDiss);
                    float percentageDivisor = BattleFunctions.P2Special / 100.0F;

                    Debug.Log("P2 Percent: " + percentageDivisor);

                    if (damage >= GOOD_ENOUGH_POINTS && dissInputs >= 3)
                    {
                        playerOneLifeBar.ApplyDamage((damage * percentageDivisor) * GameState.PlayerOne.Defense *
                            GameState.PlayerTwo.Attack);                    // Round hitory diss does more damage
                    }

                    // Display damage results
                    new TextPop(AnnouncerResult(damage, false), new Vector2(P2_ANNOUNCEMENT_X, PLAYER_ANNOUNCEMENT_HEIGHT), Green, 0.18F, 0.06F,
                        WIN_ANNOUNCEMENT_SIZE, SMALL_TOPAZ_ANNOUNCEMENT, TextPop.PopType.FEEDBACK_GREEN);

                    // Return player two to idle
                    GameState.PlayerTwo.SetEmotion(Fighter.PortraitEmotion.NEUTRAL);
                    if (GameState.PlayerTwo.Animation == Fighter.AnimationType.DISS)
                    {
                        GameState.PlayerTwo.ChangeAnimation(Fighter.AnimationType.IDLE, Fighter.LoopType.LOOP);
                    }

                    // Check for death
                    if (playerOneLifeBar.Dead)
                    {
                        new TextPop("YOU GOT TOLD", new Vector2(P1_ANNOUNCEMENT_X, PLAYER_ANNOUNCEMENT_HEIGHT), Color.red, 0.18F, 0.06F, 2.0F, 0.5F, TextPop.PopType.FEEDBACK_RED);
                        GameState.PlayerTwo.SetEmotion(Fighter.PortraitEmotion.HAPPY);
                        GameState.PlayerOne.SetEmotion(Fighter.PortraitEmotion.ANGRY);
                        GameState.PlayerOne.PlayDefeat();
                        beatWindow.ResetWindow();       // Make sure this is called in this situation
                        battleState = BattleState.LOSER_OUTRO;
                        stateChangeTimer = STATE_CHANGE_COOLDOWN;
                    }
                    else
                    {
                        if (damage >= GOOD_ENOUGH_POINTS)
                        {
                            GameState.PlayerOne.SetEmotion(Fighter.PortraitEmotion.ANGRY, 2);        // May have been embarrassed previously, remove it because of this
                            GameState.PlayerOne.PlayHurt(GameState.PlayerTwo, damage);                  // Hurt animation and text
                        }
                        else
                        {
                            GameState.PlayerOne.SetEmotion(Fighter.PortraitEmotion.HAPPY, 2);        // May have been embarrassed previously, remove it because of this
                        }

                        // Clear beat window
                        beatWindow.ResetWindow();
                        battleState = BattleState.PLAYER_ONE_REACT;
                        stateChangeTimer = STATE_CHANGE_COOLDOWN;

                        beatNumber = -delayBeats;                                 // These values are needed to fire the beats
                        dissPoints = 0;
                        dissInputs = 0;

                        for (int i = 0; i < totalBeats; i++) 
                        {
                            response[i] = '.';                              // Clear the responses in this phase
                            if (diss[i] != '.' && diss[i] != ' ')
                            {
                                dissInputs++;                               // Count diss inputs
                            }
                        }

                        // The tutorial keeps a copy of the computer's diss and its input count. If
                        // the player's retort flubs, PLAYER_ONE_RETORT restores them so the same
                        // pattern is offered again.
                        if (tutorial)
                        {
                            // Back up diss
                            backupDiss = new char[diss.Length];
                            diss.CopyTo(backupDiss, 0);
                            backupDissInputs = dissInputs;
                            tutorialWindow.OpenTutorialWindow(1);
                        }
                    }
                }
                break;
            #endregion

            #region Player One React
            case BattleState.PLAYER_ONE_REACT:
                if (!tutorial || (tutorial && !tutorialWindow.IsOpen && tutorialWindow.Terminated))
                {
                    // When beat window is not enabled or done being terminated, prepare for it
                    if (!beatWindow.Ready && !beatWindow.Terminated)
                    {
                        if (TextpopsTerminated)
                        {
                            // Clear HYPE
                            if (!dissPrompt.opening && !dissPrompt.terminated && !dissPrompt.open)
                            {
                                if (!tutorial || (tutorial && !tutorialWindow.IsOpen && tutorialWindow.Terminated))
                                {
                                    dissPrompt.Open(true, true);        // Hype for player one
                                }
                            }
                            else
                            {
                                if (dissPrompt.terminated && allBeats % 4 == 0)
                                {
                                    beatNumber = -delayBeats;    // Make this negative to create a delay in when player one gets beats

                                    // Start beat window
                                    if (totalBeats == 16)
                                    {
                                        beatWindow.Open(2, totalBeats, true);         // Beat window player one
                                    }
                                    else
                                    {
                                        beatWindow.Open(1, totalBeats, true);         // Beat window player one
                                    }
                                }
                            }
                        }
                    }
                    // Start beat window
                    else if (beatWindow.Ready)
                    {
                        spamGuard = STATE_CHANGE_COOLDOWN;
                        dissPrompt.terminated = false;      // Reset high five flag
                        PlayerReaction();
                    }
                    // Beat window is terminated, prep for next phase
                    else if (beatWindow.Terminated)
                    {
                        int damage = BattleFunctions.Damage(dissInputs, dissPoints, true, true, response, previousDiss);

                        if (damage < GOOD_ENOUGH_POINTS)
                        {
                            BattleFunctions.PlayFlub(true, playerOneLifeBar, playerTwoLifeBar);
                        }
                        else
                        {
                            GameState.PlayerOne.SetEmotion(Fighter.PortraitEmotion.HAPPY);
                            GameState.PlayerOne.PlayInsult(GameState.PlayerTwo, true);
                        }

                        // Restore window
                        beatWindow.ResetWindow();
                        if (tutorial)
                        {
                            tutorialWindow.ResetTutorialWindow();
                        }

                        battleState = BattleState.PLAYER_ONE_RETORT;
                    }
                }
                break;
            #endregion

            #region Player One Retort
            case BattleState.PLAYER_ONE_RETORT:
                if (GameState.PlayerOne.DoneTalking && GameState.PlayerOne.DoneAnimating)
                {
                    // Deal player two damage
                    int damage = BattleFunctions.Damage(dissInputs, dissPoints, true, true, response, previousDiss);

                    BattleFunctions.ProcessSpecial(response, true, true, previousDiss);
                    float percentageDivisor = BattleFunctions.P1Special / 100.0F;

                    if (damage >= GOOD_ENOUGH_POINTS)
                    {
                        playerTwoLifeBar.ApplyDamage((damage * percentageDivisor) * GameState.PlayerTwo.Defense *
                            GameState.PlayerOne.RetortAttack);           // Round history diss does more damage
                    }

                    // Display damage results
                    new TextPop(AnnouncerResult(damage, true), new Vector2(P1_ANNOUNCEMENT_X, PLAYER_ANNOUNCEMENT_HEIGHT), Green, 0.18F, 0.06F, 1.0F, 0.5F, TextPop.PopType.FEEDBACK_GREEN);

                    // Return player one to idle
                    GameState.PlayerOne.SetEmotion(Fighter.PortraitEmotion.NEUTRAL);
                    if (GameState.PlayerOne.Animation == Fighter.AnimationType.DISS)
                    {
                        GameState.PlayerOne.ChangeAnimation(Fighter.AnimationType.IDLE, Fighter.LoopType.LOOP);
                    }

                    // Check for death
                    if (playerTwoLifeBar.Dead)
                    {
                        new TextPop("YOU GOT TOLD", new Vector2(P2_ANNOUNCEMENT_X, PLAYER_ANNOUNCEMENT_HEIGHT), Color.red, 0.18F, 0.06F, 2.0F, 0.5F, TextPop.PopType.FEEDBACK_RED);
                        GameState.PlayerOne.SetEmotion(Fighter.PortraitEmotion.HAPPY);
                        GameState.PlayerTwo.SetEmotion(Fighter.PortraitEmotion.ANGRY);
                        GameState.PlayerTwo.PlayDefeat();
                        beatWindow.ResetWindow();       // Make sure this is called in this situation
                        battleState = BattleState.LOSER_OUTRO;
                        stateChangeTimer = STATE_CHANGE_COOLDOWN;
                    }
                    else
                    {
                        if (tutorial)
                        {
                            // Check for FLUB
                            if (damage == FLUB_POINTS)
                            {
                                // Let the player try again
                                beatNumber = 0;                             // These values are needed to fire the beats and play the dissing
                                dissPoints = 0;
                                dissInputs = 0;
                                for (int i = 0; i < totalBeats; i++)
                                {
                                    response[i] = '.';
                                    if (diss[i] != '.' && diss[i] != ' ')
                                    {
                                        dissInputs++;                               // Count diss inputs
                                    }
                                }

                                tutorialWindow.OpenTutorialWindow(2);
                                beatWindow.ResetWindow();
                                battleState = BattleState.PLAYER_ONE_REACT;
                            }
                            else if (damage < GOOD_POINTS)
                            {
                                // Let the player try again
                                beatNumber = 0;                             // These values are needed to fire the beats and play the dissing
                                dissPoints = 0;
                                dissInputs = 0;
                                for (int i = 0; i < totalBeats; i++)
                                {
                                    response[i] = '.';
                                    if (diss[i] != '.' && diss[i] != ' ')
                                    {
                                        dissInputs++;                               // Count diss inputs
                                    }
                                }

                                tutorialWindow.OpenTutorialWindow(3);
                                beatWindow.ResetWindow();
                                battleState = BattleState.PLAYER_ONE_REACT;
                            }
                            else
                            {
                                // Player two animations and text disabled from deaf reactions due to the Dtrick problem

                                GameState.PlayerTwo.SetEmotion(Fighter.PortraitEmotion.ANGRY, 2000);      // Show intense embarrassment in this tutorial
                                GameState.PlayerTwo.PlayHurt(GameState.PlayerOne, damage);                  // Hurt animation and text
                                tutorialWindow.OpenTutorialWindow(4);
                                beatWindow.ResetWindow();
                                battleState = BattleState.PLAYER_ONE_ACT;
                            }
                        }
                        else
                        {
                            if (damage < GOOD_ENOUGH_POINTS)
                            {
                                GameState.PlayerTwo.SetEmotion(Fighter.PortraitEmotion.HAPPY, 1);
                            }
                            else
                            {
                                GameState.PlayerTwo.SetEmotion(Fighter.PortraitEmotion.ANGRY, 2);        // May have been embarrassed previously, remove it because of this
                                GameState.PlayerTwo.PlayHurt(GameState.PlayerOne, damage);                  // Hurt animation and text
                            }

                            // Clear beat window
                            beatWindow.ResetWindow();
                            tutorialWindow.ResetTutorialWindow();
                            battleState = BattleState.PLAYER_ONE_ACT;
                        }
                        
                        beatNumber = -delayBeats;                                 // These values are needed to fire the beats
                        dissPoints = 0;
                        dissInputs = 0;
                        for (int i = 0; i < totalBeats; i++)
                        {
                            diss[i] = ' ';
                        }

                        // When a tutorial retort scores under GOOD_POINTS, the backed-up diss is
                        // copied back in place of the blanks. The saved input count is restored
                        // either way.
                        if (tutorial)
                        {
                            // Restore backup diss on FLUB
                            if (damage < GOOD_POINTS)
                            {
                                backupDiss.CopyTo(diss, 0);
                            }
                            
                            dissInputs = backupDissInputs;
                        }

                        beatWindow.ResetWindow();
                    }
                }
                break;
            #endregion

            #region Loser Outro
            case BattleState.LOSER_OUTRO:
                stateChangeTimer -= Time.deltaTime;
                if (stateChangeTimer <= 0.0F && GameState.PlayerOne.DoneTalking && GameState.PlayerTwo.DoneTalking) {
                    if (tutorial)
                    {
                        // Wait for last prompt to clear before giving Dtrick a hype event
                        if (tutorialWindow.Terminated)
                        {
                            // Inform to Dtrick that the tutorial is complete
                            ((DTrick)GameState.PlayerTwo).PlayTutorialHack();
                            battleState = BattleState.WINNER_OUTRO;
                            stateChangeTimer = STATE_CHANGE_COOLDOWN;
                        }
                    }
                    else
                    {
                        // Top
                        if (playerOneLifeBar.Dead)
                        {
                            GameState.PlayerOne.PlayLoseOutro(GameState.PlayerTwo);
                        }
                        else
                        {
                            GameState.PlayerTwo.PlayLoseOutro(GameState.PlayerOne);
                        }

                        stateChangeTimer = STATE_CHANGE_COOLDOWN;
                        battleState = BattleState.WINNER_OUTRO;
                    }
                }
                break;
            #endregion

            #region Winner Outro
            case BattleState.WINNER_OUTRO:
                stateChangeTimer -= Time.deltaTime;
                if (stateChangeTimer <= 0.0F && GameState.PlayerOne.DoneTalking && GameState.PlayerTwo.DoneTalking)
                {
                    if (tutorial)
                    {
                        // That's it!
                        battleState = BattleState.FADE_OUT;
                    }
                    else
                    {
                        // Top
                        if (playerOneLifeBar.Dead)
                        {
                            GameState.PlayerTwo.PlayWinOutro(GameState.PlayerOne);
                        }
                        else
                        {
                            GameState.PlayerOne.PlayWinOutro(GameState.PlayerTwo);
                        }

                        battleState = BattleState.WIN_ANNOUNCEMENT;
                    }
                }
                break;
            #endregion

            #region Win Announcement
            case BattleState.WIN_ANNOUNCEMENT:
                stateChangeTimer -= Time.deltaTime;
                if (stateChangeTimer <= 0.0F && GameState.PlayerOne.DoneTalking && GameState.PlayerTwo.DoneTalking)
                {
                    if (playerOneLifeBar.Dead)
                    {
                        new TextPop(Fighter.FIGHTER_NAME[(int)GameState.PlayerTwo.Type].ToUpper() + " WINS!", new Vector2(0.0F, 60.0F),
                            p2VictoryColor, 0.2f, 0.08f, 2.0F, 1.0F, TextPop.PopType.P2WIN);
                    }
                    else
                    {
                        new TextPop(Fighter.FIGHTER_NAME[(int)GameState.PlayerOne.Type].ToUpper() + " WINS!", new Vector2(0.0F, 60.0F),
                            p1VictoryColor, 0.2f, 0.08f, 2.0F, 1.0F, TextPop.PopType.P1WIN);
                    }
                    
                    battleState = BattleState.FADE_OUT;
                }
                break;
            #endregion

            #region Fade Out
            case BattleState.FADE_OUT:
                if (TextpopsTerminated)
                {
                    // A story loss opens the game-over menu and stays in FADE_OUT. The "ready"
                    // test keeps Open from being called on every frame.
                    if ((GameState.Mode == GameMode.STORY_MODE) && playerOneLifeBar.Dead)
                    {
                        if (!gameOver.ready)
                        {
                            gameOver.Open();
                        }
                    }
                    else if (tutorial)
                    {
                        // Setting this marks the tutorial as seen before returning to the title
                        // screen.
                        GameState.Tutorial = true;                              // Prevents redundant data saving
                        battleState = BattleState.INIT;
                        TitleManager.firstVisit = false;                        // Force the title screen to play a "second visit" sequence to loop the animation after outro
                        tutorial = false;
                        GameState.PlayerOne.ShutDown();
                        GameState.PlayerTwo.ShutDown();
                        GameState.GoToTitle();                                // Immediately go to title
                    }
                    else if (GameState.Mode == GameMode.VERSUS_MODE)
                    {
                        battleState = BattleState.INIT;
                        if (playerOneLifeBar.Dead)
                        {
                            // The loss is recorded for the next versus match, where GET_HYPE gives
                            // player one the first hype prompt after a loss.
                            GameState.PlayerOneLostVersus = true;
                        }
                        else
                        {
                            GameState.PlayerOneLostVersus = false;
                        }

                        GameState.PlayerOne.ShutDown();
                        GameState.GoToCharacterSelect();
                    }
                    else
                    {
                        // Use remaining HP for score
                        // So Dtrick is a special case
                        // He has a special score multiplier
                        // Normally, the score multiplier is not used.
                        // Normally, when the player wins a versus round,
                        // the player one lifebar is reset. Even though
                        // this lifebar has already been adjusted for
                        // Dtrick's health special, it is artificially
                        // set to 100-percent because Dtrick's game over
                        // lifebar should've said 85, not 100.
                        if (GameState.PlayerOne.Type == Fighter.FighterType.DTRICK)
                        {
                            GameState.PlayerScore += (int)(playerOneLifeBar.Life * GameState.PlayerOne.Defense);
                            Debug.Log("Added " + (int)(playerOneLifeBar.Life * GameState.PlayerOne.Defense) + "to player score, total score now " + GameState.PlayerScore);
                        }
                        else
                        {
                            GameState.PlayerScore += (int)playerOneLifeBar.Life;
                        }

                        // scoreSubtotal collects the timing bonuses from this match: 10 for
                        // PERFECT, 5 for GREAT and 1 for GOOD.
                        GameState.PlayerScore += BattleFunctions.scoreSubtotal;

                        if (debug && debugHighScore)
                        {
                            newHighScore.enabled = true;
                            initialsText.enabled = true;
                            letterBlinkTimer = letterBlinkSpeed;
                            battleState = BattleState.HIGH_SCORE_ENTRY;
                            return;
                        }

                        // Check for match number advancement, leave MatchNumber alone for 
                        // proceeding to credits
                        GameState.MatchNumber++;

                        // Winning match 5 finishes story mode. It unlocks Stag and records the
                        // fighter's clear, in the alt flag when DifficultyModifier is above zero,
                        // before the profile is saved.
                        if (GameState.MatchNumber > 5)
                        {
                            battleState = BattleState.INIT;

                            // Update unlocked characters
                            GameState.UnlockedStag = true;          // Proof-of-concept bonus character

                            // Mark third match characters
                            switch (GameState.PlayerOne.Type)
                            {
                                case Fighter.FighterType.BUNNY:
                                    if (GameState.DifficultyModifier <= 0.0F)
                                    {
                                        GameState.bBunny = true;
                                    }
                                    else
                                    {
                                        GameState.bAltBunny = true;
                                    }
                                    
                                    break;
                                case Fighter.FighterType.FULANA:
                                    if (GameState.DifficultyModifier <= 0.0F)
                                    {
                                        GameState.bFulana = true;
                                    }
                                    else
                                    {
                                        GameState.bAltFulana = true;
                                    }
                                    
                                    break;
                                case Fighter.FighterType.SERGHEI:
                                    if (GameState.DifficultyModifier <= 0.0F)
                                    {
                                        GameState.bSerghei = true;
                                    }
                                    else
                                    {
                                        GameState.bAltSerghei = true;
                                    }
                                    
                                    break;
                                case Fighter.FighterType.TATSUFUMI:
                                    if (GameState.DifficultyModifier <= 0.0F)
                                    {
                                        GameState.bFumi = true;
                                    }
                                    else
                                    {
                                        GameState.bAltFumi = true;
                                    }
                                    
                                    break;
                                case Fighter.FighterType.DTRICK:
                                    if (GameState.DifficultyModifier <= 0.0F)
                                    {
                                        GameState.bDietrich = true;
                                    }
                                    else
                                    {
                                        GameState.bAltDietrich = true;
                                    }
                                    
                                    break;
                                case Fighter.FighterType.STAG:
                                    if (GameState.DifficultyModifier <= 0.0F)
                                    {
                                        GameState.bStag = true;
                                    }
                                    else
                                    {
                                        GameState.bAltStag = true;
                                    }
                                    
                                    break;
                            }

                            // Save profile
                            GameState.SaveProfileUnlock();

                            if (GameState.IsNewHighScore)
                            {
                                Debug.Log("New high score!");
                                newHighScore.enabled = true;
                                initialsText.enabled = true;
                                letterBlinkTimer = letterBlinkSpeed;
                                battleState = BattleState.HIGH_SCORE_ENTRY;
                            }
                            else
                            {
                                GameState.GoToCredits();        // Go to credits
                                
                                // Release resources if any remain
                                if (GameState.PlayerOne != null)
                                {
                                    GameState.PlayerOne.ShutDown();
                                }

                                if (GameState.PlayerTwo != null)
                                {
                                    GameState.PlayerTwo.ShutDown();

                                    switch (GameState.PlayerTwo.Type)
                                    {
                                        case Fighter.FighterType.BUNNY:
                                            RuntimeManager.UnloadBank("Bunny");
                                            Bunny.loadedBank = false;
                                            break;
                                        case Fighter.FighterType.TATSUFUMI:
                                            RuntimeManager.UnloadBank("Tatsufumi");
                                            Tatsufumi.loadedBank = false;
                                            break;
                                        case Fighter.FighterType.DTRICK:
                                            RuntimeManager.UnloadBank("Dietrich");
                                            DTrick.loadedBank = false;
                                            break;
                                        case Fighter.FighterType.FULANA:
                                            RuntimeManager.UnloadBank("Fulana");
                                            Fulana.loadedBank = false;
                                            break;
                                        case Fighter.FighterType.SERGHEI:
                                            RuntimeManager.UnloadBank("Serghei");
                                            Serghei.loadedBank = false;
                                            break;
                                        case Fighter.FighterType.STAG:
                                            RuntimeManager.UnloadBank("Stag");
                                            Stag.loadedBank = false;
                                            break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (GameState.PlayerTwo != null)
                            {
                                GameState.PlayerTwo.ShutDown();

                                switch (GameState.PlayerTwo.Type)
                                {
                                    case Fighter.FighterType.BUNNY:
                                        RuntimeManager.UnloadBank("Bunny");
                                        Bunny.loadedBank = false;
                                        break;
                                    case Fighter.FighterType.TATSUFUMI:
                                        RuntimeManager.UnloadBank("Tatsufumi");
                                        Tatsufumi.loadedBank = false;
                                        break;
                                    case Fighter.FighterType.DTRICK:
                                        RuntimeManager.UnloadBank("Dietrich");
                                        DTrick.loadedBank = false;
                                        break;
                                    case Fighter.FighterType.FULANA:
                                        RuntimeManager.UnloadBank("Fulana");
                                        Fulana.loadedBank = false;
                                        break;
                                    case Fighter.FighterType.SERGHEI:
                                        RuntimeManager.UnloadBank("Serghei");
                                        Serghei.loadedBank = false;
                                        break;
                                    case Fighter.FighterType.STAG:
                                        RuntimeManager.UnloadBank("Stag");
                                        Stag.loadedBank = false;
                                        break;
                                }
                            }

                            // Between story matches, player two's bank is released before the next
                            // opponent is chosen and its intro loads.
                            GameState.SetNextOpponent();
                            battleState = BattleState.INIT;
                            GameState.GoToBattleIntro();
                        }
                    }
                }
                break;
            #endregion

            #region High Score Entry
            case BattleState.HIGH_SCORE_ENTRY:
                if (letterBlinkTimer > 0.0F)
                {
                    letterBlinkTimer -= Time.deltaTime;
                    if (letterBlinkTimer <= 0.0F)
                    {
                        blink = !blink;
                        letterBlinkTimer = letterBlinkSpeed;
                    }
                }

                // When blinking, the current letter slot shows a space while the others stay
                // visible.
                if (!blink)
                {
                    initialsText.text = initials;                          // Show initials
                }
                else
                {
                    initialsText.text = string.Empty;                      // Don't show initials
                    char[] initialArray = initials.ToCharArray();
                    for (int i = 0; i < 3; i++)
                    {
                        if (i == currentHighScoreLetter)               // Blink the current letter
                        {
                            initialsText.text += " ";
                        }
                        else
                        {
                            initialsText.text += initialArray[i];
                        }
                    }
                }

                // Enter saves the initials as they stand. initials starts as "AAA", so it always
                // holds three characters.
                if (Input.GetKeyDown(KeyCode.Return))                      // Input finished, go to match ending scene
                {
                    initialsText.text = initials;
                    GameState.AddNewHighScore(initials);
                    battleState = BattleState.INIT;
                    Music.Confirm();
                    GameState.GoToCredits();
                }
                else if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.Backspace))                 // Go left
                {
                    Music.Cursor();
                    currentHighScoreLetter--;
                    if (currentHighScoreLetter < 0)                         // Min out
                    {
                        currentHighScoreLetter = 0;
                    }
                }
                else if (Input.GetKeyDown(KeyCode.RightArrow))             // Go right
                {
                    Music.Cursor();
                    currentHighScoreLetter++;
                    if (currentHighScoreLetter > 2)                        // Max out
                    {
                        currentHighScoreLetter = 2;
                    }
                }
                else
                {
                    char letter = '.';

                    foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
                    {
                        if (Input.GetKeyDown(key))
                        {
                            if (key.ToString() != null)                 // Exists in enumerator
                            {
                                if (Regex.IsMatch(key.ToString(), "^[a-zA-Z]$") || key == KeyCode.Space)     // Allow letters and spaces only
                                {
                                    // Only single-letter key names match; Space becomes a blank initial.
                                    letter = key == KeyCode.Space ? ' ' : key.ToString()[0];
                                }
                            }
                        }
                    }

                    if (letter != '.')
                    {
                        Music.Selection();

                        initialsText.text = string.Empty;                   // Clear text
                        char[] initialArray = initials.ToCharArray();
                        for (int i = 0; i < 3; i++)
                        {
                            if (i == currentHighScoreLetter)                // Add new letter instead
                            {
                                initialsText.text += letter;
                            }
                            else
                            {
                                initialsText.text += initialArray[i];
                            }
                        }

                        initials = initialsText.text;                       // Update global

                        // After a letter is typed, the cursor moves right and stops on the third
                        // slot.
                        currentHighScoreLetter++;

                        if (currentHighScoreLetter > 2)                     // Max out
                        {
                            currentHighScoreLetter = 2;
                        }
                    }
                }
                break;
            #endregion
        }

        // Portrait embarrassment management
        if (playerOneLifeBar.Wounded && GameState.PlayerOne.Emotion == Fighter.PortraitEmotion.NEUTRAL)
        {
            GameState.PlayerOne.SetEmotion(Fighter.PortraitEmotion.EMBARRASSED);
        }

        if (playerTwoLifeBar.Wounded && GameState.PlayerTwo.Emotion == Fighter.PortraitEmotion.NEUTRAL)
        {
            GameState.PlayerTwo.SetEmotion(Fighter.PortraitEmotion.EMBARRASSED);
        }

        // Send battle parameters
        beatWindow.UpdateBeatWindow(beatNumber, beatFlash, totalBeats, battleState, diss, response);
    }

    /// <summary>
    /// Player timing for first portion of beat.
    /// </summary>
    private void PlayerAction()
    {
        // Throb and flash are refilled on each beat by Music_onBeatCallback and decay here between
        // beats. A flash of 1.2 at rate 2 fades in 0.6 seconds.
        beatThrob -= Time.deltaTime * 3.0F;     // Quickly decay the beat throb
        beatFlash -= Time.deltaTime * 2.0F;     // Quickly decay the beat flash

        // The window closes once every slot and its four-beat lead-in have passed. The
        // "Terminated" check keeps Close from being called again on later frames.
        if (beatNumber > totalBeats + 4 && !beatWindow.Terminated)
        {
            beatWindow.Close();
        }
        else if (beatNumber >= 4)       // Don't start until the music starts
        {
            char newInput = ' ';           // If a new input is received, store it here
            if (battleState == BattleState.PLAYER_ONE_ACT || battleState == BattleState.PLAYER_ONE_REACT ||
                battleState == BattleState.PLAYER_TWO_ACT || battleState == BattleState.PLAYER_TWO_REACT)
            {
                // Single player controls
                if (GameState.Mode == GameMode.STORY_MODE)
                {
                    // Every KeyCode is scanned each frame. The input letter is any pressed key whose
                    // name is a single letter. If several keys are pressed, the last one in enum
                    // order wins.
                    foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
                    {
                        if (Input.GetKeyDown(key) && key.ToString() != null)                // Has enum value
                        {
                            if (Regex.IsMatch(key.ToString(), "^[a-zA-Z]$"))                 // Letters only!
                            {
                                newInput = key.ToString()[0];       // Letter count is exactly one
                            }
                        }
                    }
                }
                // Versus mode controls
                else
                {
                    if (battleState == BattleState.PLAYER_ONE_ACT || battleState == BattleState.PLAYER_ONE_REACT)
                    {
                        // If reading MultiInput throws, input falls back to the keyboard scan used
                        // in story mode.
                        try
                        {
                            if (InputDetect.PlayerOne[InputDetect.INPUT_A].IsDown)
                            {
                                newInput = 'A';
                            }                                   
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_B].IsDown)
                            {
                                newInput = 'B';
                            }                                                              
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_C].IsDown)
                            {
                                newInput = 'C';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_D].IsDown)
                            {
                                newInput = 'D';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_E].IsDown)
                            {
                                newInput = 'E';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_F].IsDown)
                            {
                                newInput = 'F';
                            }                                 
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_G].IsDown)
                            {
                                newInput = 'G';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_H].IsDown)
                            {
                                newInput = 'H';
                            }                               
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_I].IsDown)
                            {
                                newInput = 'I';
                            }                              
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_J].IsDown)
                            {
                                newInput = 'J';
                            }                               
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_K].IsDown)
                            {
                                newInput = 'K';
                            }                               
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_L].IsDown)
                            {
                                newInput = 'L';
                            }                               
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_M].IsDown)
                            {
                                newInput = 'M';
                            }                               
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_N].IsDown)
                            {
                                newInput = 'N';
                            }                              
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_O].IsDown)
                            {
                                newInput = 'O';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_P].IsDown)
                            {
                                newInput = 'P';
                            }   
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_Q].IsDown)
                            {
                                newInput = 'Q';
                            }                              
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_R].IsDown)
                            {
                                newInput = 'R';
                            }                             
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_S].IsDown)
                            {
                                newInput = 'S';
                            }                                
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_T].IsDown)
                            {
                                newInput = 'T';
                            }                              
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_U].IsDown)
                            {
                                newInput = 'U';
                            }                              
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_V].IsDown)
                            {
                                newInput = 'V';
                            }                              
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_W].IsDown)
                            {
                                newInput = 'W';
                            }                                
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_X].IsDown)
                            {
                                newInput = 'X';
                            }                                
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_Y].IsDown)
                            {
                                newInput = 'Y';
                            }                                 
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_Z].IsDown)
                            {
                                newInput = 'Z';
                            }
                        }
                        catch
                        {
                            // Use keyboard controls if Multi-input is not loaded
                            foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
                            {
                                if (Input.GetKeyDown(key) && key.ToString() != null)                // Has enum value
                                {
                                    if (Regex.IsMatch(key.ToString(), "^[a-zA-Z]$"))                 // Letters only!
                                    {
                                        newInput = key.ToString()[0];       // Letter count is exactly one
                                    }
                                }
                            }
                        }
                    }
                    // Player two controls
                    else if (battleState == BattleState.PLAYER_TWO_ACT || battleState == BattleState.PLAYER_TWO_REACT)
                    {
                        if (InputDetect.PlayerTwo != null)
                        {
                            try
                            {
                                if (InputDetect.PlayerTwo[InputDetect.INPUT_A].IsDown)
                                {
                                    newInput = 'A';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_B].IsDown)
                                {
                                    newInput = 'B';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_C].IsDown)
                                {
                                    newInput = 'C';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_D].IsDown)
                                {
                                    newInput = 'D';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_E].IsDown)
                                {
                                    newInput = 'E';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_F].IsDown)
                                {
                                    newInput = 'F';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_G].IsDown)
                                {
                                    newInput = 'G';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_H].IsDown)
                                {
                                    newInput = 'H';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_I].IsDown)
                                {
                                    newInput = 'I';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_J].IsDown)
                                {
                                    newInput = 'J';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_K].IsDown)
                                {
                                    newInput = 'K';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_L].IsDown)
                                {
                                    newInput = 'L';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_M].IsDown)
                                {
                                    newInput = 'M';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_N].IsDown)
                                {
                                    newInput = 'N';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_O].IsDown)
                                {
                                    newInput = 'O';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_P].IsDown)
                                {
                                    newInput = 'P';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_Q].IsDown)
                                {
                                    newInput = 'Q';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_R].IsDown)
                                {
                                    newInput = 'R';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_S].IsDown)
                                {
                                    newInput = 'S';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_T].IsDown)
                                {
                                    newInput = 'T';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_U].IsDown)
                                {
                                    newInput = 'U';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_V].IsDown)
                                {
                                    newInput = 'V';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_W].IsDown)
                                {
                                    newInput = 'W';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_X].IsDown)
                                {
                                    newInput = 'X';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_Y].IsDown)
                                {
                                    newInput = 'Y';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_Z].IsDown)
                                {
                                    newInput = 'Z';
                                }
                            }
                            catch
                            {
                                // User keyboard controls if Multi-input is not loaded
                                foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
                                {
                                    if (Input.GetKeyDown(key) && key.ToString() != null)                // Has enum value
                                    {
                                        if (Regex.IsMatch(key.ToString(), "^[a-zA-Z]$"))                 // Letters only!
                                        {
                                            newInput = key.ToString()[0];       // Letter count is exactly one
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // User keyboard controls if Player Two is not assigned
                            foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
                            {
                                if (Input.GetKeyDown(key) && key.ToString() != null)                // Has enum value
                                {
                                    if (Regex.IsMatch(key.ToString(), "^[a-zA-Z]$"))                 // Letters only!
                                    {
                                        newInput = key.ToString()[0];       // Letter count is exactly one
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        newInput = ' ';
                    }
                }
            }

            if (newInput != ' ')
            {
                // See how early/late last frame's beat was.
                float input = Sound.PlayerBeatDeviation;
                bool deaf = false;                              // Telegraph Stag's deaf status
                
                if (((battleState == BattleState.PLAYER_ONE_ACT ||                          // P1 diss
                    battleState == BattleState.PLAYER_ONE_REACT) &&                         // P1 react
                    GameState.PlayerOne.Type == Fighter.FighterType.STAG) ||                // Telegraph deafness
                    ((battleState == BattleState.PLAYER_TWO_ACT ||                          // P2 diss
                    battleState == BattleState.PLAYER_TWO_REACT) &&                         // P2 react
                    (GameState.PlayerTwo.Type == Fighter.FighterType.STAG && GameState.Mode == GameMode.VERSUS_MODE)))      // Telegraph deafness, versus
                {
                    Debug.Log("player in versus mode is B. Stag");
                    deaf = true;
                }

                // The raw deviation from Sound is passed through BattleFunctions.PlayerDeviation
                // before grading. A negative result means the beat is still ahead; zero or
                // positive means it has just passed. The sign picks which diss slot receives the
                // letter.
                float newBeatDeviation = BattleFunctions.PlayerDeviation(input, deaf);     // Pass this float through the formula

                // If the beat is less than zero, it's about to arrive; if it's greater than zero, it's already passed.
                if (newBeatDeviation >= 0.0F && beatNumber > 4)             // Make sure the last beat is the last beat
                {
                    // Ignore double input
                    if (diss[beatNumber - 4 - 1] == ' ')       // Beat has not been filled, and player performed action
                    {
                        dissInputs++;                                                                   // Count player input for user response multiplier

                        int i = beatNumber - 5;                                                         // Back off in array by one because beatNumber is delayed to allow anticipation
                        if (i < 0)
                        {
                            i = 0;
                        }

                        // Determine where the arrow should go
                        if (Math.Abs(newBeatDeviation) < PLAYER_PERFECT_THRESHOLD || Math.Abs(newBeatDeviation) < PLAYER_GREAT_THRESHOLD ||
                            Math.Abs(newBeatDeviation) < PLAYER_GOOD_THRESHOLD)
                        {
                            beatWindow.SetLetter(Color.white, i, newInput);     // Put the player input in immediately
                            diss[beatNumber - 4 - 1] = newInput;
                        }

                        // Set the beat icon's arrow color to the color of the audio thump, assuming it hit a note.
                        if (Math.Abs(newBeatDeviation) < PLAYER_PERFECT_THRESHOLD)               // Is this the closest it can get to -1.0 seconds?
                        {
                            beatWindow.Feedback(FeedbackType.PERFECT, i);
                            dissPoints += PERFECT_POINTS;
                            BattleFunctions.scoreSubtotal += 10;                                    // Increase for score during setup phase
                        }
                        else if (Math.Abs(newBeatDeviation) < PLAYER_GREAT_THRESHOLD)
                        {
                            beatWindow.Feedback(FeedbackType.GREAT, i);
                            dissPoints += GREAT_POINTS;
                            BattleFunctions.scoreSubtotal += 5;                                     // Increase for score during setup phase
                        } 
                        else if (Math.Abs(newBeatDeviation) < PLAYER_GOOD_THRESHOLD)
                        {
                            beatWindow.Feedback(FeedbackType.GOOD, i);
                            dissPoints += GOOD_POINTS;
                            BattleFunctions.scoreSubtotal++;                                        // Increase for score during setup phase
                        } 
                        else
                        {
                            beatWindow.Feedback(FeedbackType.MISS, i);
                            // A miss still counts in dissInputs and still scores FLUB_POINTS. The
                            // '.' keeps the slot letterless, so StrippedDiss and the retorting
                            // side treat it as an empty beat.
                            diss[beatNumber - 4 - 1] = '.';                              // Allow further input
                            dissPoints += FLUB_POINTS;
                        }
                    }

                }
                else if (newBeatDeviation < 0.0F && beatNumber < totalBeats + 4 && diss[beatNumber - 4] == ' ')
                {
                    int i = beatNumber - 4;       // Get array offset, make sure this value is not negative
                    if (i < 0)
                    {
                        i = 0;
                    }

                    FeedbackType feedback = FeedbackType.MISS;

                    dissInputs++;

                    // Determine where the arrow should go
                    if (Math.Abs(newBeatDeviation) < PLAYER_PERFECT_THRESHOLD || Math.Abs(newBeatDeviation) < PLAYER_GREAT_THRESHOLD ||
                            Math.Abs(newBeatDeviation) < PLAYER_GOOD_THRESHOLD)
                    {
                        beatWindow.SetLetter(Color.white, i, newInput);     // Put the player input in immediately
                        diss[beatNumber - 4] = newInput;
                    }

                    // Set the beat's arrow color to the color of the audio thump, assuming it hit a note.
                    if (Math.Abs(newBeatDeviation) < PLAYER_PERFECT_THRESHOLD)               // Is this the closest it can get to -1.0 seconds?
                    {
                        feedback = FeedbackType.PERFECT;
                        dissPoints += PERFECT_POINTS;
                        BattleFunctions.scoreSubtotal += 10;                               // Increase for score during setup phase
                    }
                    else if (Math.Abs(newBeatDeviation) < PLAYER_GREAT_THRESHOLD)
                    {
                        feedback = FeedbackType.GREAT;
                        dissPoints += GREAT_POINTS;
                        BattleFunctions.scoreSubtotal += 5;                               // Increase for score during setup phase
                    }
                    else if (Math.Abs(newBeatDeviation) < PLAYER_GOOD_THRESHOLD)
                    {
                        feedback = FeedbackType.GOOD;
                        dissPoints += GOOD_POINTS;
                        BattleFunctions.scoreSubtotal++;                                  // Increase for score during setup phase
                    }
                    else
                    {
                        feedback = FeedbackType.MISS;
                        diss[beatNumber - 4] = '.';                      // Allow further input
                        dissPoints += FLUB_POINTS;
                    }

                    beatWindow.Feedback(feedback, i);
                }
            }
        }
    }

    /// <summary>
    /// Player timing for second portion of beat.
    /// </summary>
    private void PlayerReaction()
    {
        beatThrob -= Time.deltaTime * 3.0F;     // Quickly decay the beat throb
        beatFlash -= Time.deltaTime * 4.0F;     // Quickly decay the beat flash

        if (beatNumber > totalBeats + 4 && !beatWindow.Terminated)
        {
            beatWindow.Close();
        }
        else if (beatNumber >= 4)
        {
            char newInput = ' ';           // If a new input is received, store it here
            if (battleState == BattleState.PLAYER_ONE_ACT || battleState == BattleState.PLAYER_ONE_REACT ||
                battleState == BattleState.PLAYER_TWO_ACT || battleState == BattleState.PLAYER_TWO_REACT)
            {
                // Single player controls
                if (GameState.Mode == GameMode.STORY_MODE)
                {
                    foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
                    {
                        if (Input.GetKeyDown(key) && key.ToString() != null)                // Has enum value
                        {
                            if (Regex.IsMatch(key.ToString(), "^[a-zA-Z]$"))                 // Letters only!
                            {
                                newInput = key.ToString()[0];       // Letter count is exactly one
                            }
                        }
                    }
                }
                else
                {
                    if (battleState == BattleState.PLAYER_ONE_ACT || battleState == BattleState.PLAYER_ONE_REACT)
                    {
                        try
                        {
                            if (InputDetect.PlayerOne[InputDetect.INPUT_A].IsDown)
                            {
                                newInput = 'A';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_B].IsDown)
                            {
                                newInput = 'B';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_C].IsDown)
                            {
                                newInput = 'C';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_D].IsDown)
                            {
                                newInput = 'D';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_E].IsDown)
                            {
                                newInput = 'E';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_F].IsDown)
                            {
                                newInput = 'F';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_G].IsDown)
                            {
                                newInput = 'G';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_H].IsDown)
                            {
                                newInput = 'H';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_I].IsDown)
                            {
                                newInput = 'I';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_J].IsDown)
                            {
                                newInput = 'J';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_K].IsDown)
                            {
                                newInput = 'K';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_L].IsDown)
                            {
                                newInput = 'L';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_M].IsDown)
                            {
                                newInput = 'M';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_N].IsDown)
                            {
                                newInput = 'N';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_O].IsDown)
                            {
                                newInput = 'O';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_P].IsDown)
                            {
                                newInput = 'P';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_Q].IsDown)
                            {
                                newInput = 'Q';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_R].IsDown)
                            {
                                newInput = 'R';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_S].IsDown)
                            {
                                newInput = 'S';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_T].IsDown)
                            {
                                newInput = 'T';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_U].IsDown)
                            {
                                newInput = 'U';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_V].IsDown)
                            {
                                newInput = 'V';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_W].IsDown)
                            {
                                newInput = 'W';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_X].IsDown)
                            {
                                newInput = 'X';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_Y].IsDown)
                            {
                                newInput = 'Y';
                            }
                            else if (InputDetect.PlayerOne[InputDetect.INPUT_Z].IsDown)
                            {
                                newInput = 'Z';
                            }
                        }
                        catch
                        {
                            // Use keyboard if multi-input is not working
                            foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
                            {
                                if (Input.GetKeyDown(key) && key.ToString() != null)                // Has enum value
                                {
                                    if (Regex.IsMatch(key.ToString(), "^[a-zA-Z]$"))                 // Letters only!
                                    {
                                        newInput = key.ToString()[0];       // Letter count is exactly one
                                    }
                                }
                            }
                        }

                    }
                    else if (battleState == BattleState.PLAYER_TWO_ACT || battleState == BattleState.PLAYER_TWO_REACT)
                    {
                        if (InputDetect.PlayerTwo != null)
                        {
                            try
                            {
                                if (InputDetect.PlayerTwo[InputDetect.INPUT_A].IsDown)
                                {
                                    newInput = 'A';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_B].IsDown)
                                {
                                    newInput = 'B';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_C].IsDown)
                                {
                                    newInput = 'C';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_D].IsDown)
                                {
                                    newInput = 'D';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_E].IsDown)
                                {
                                    newInput = 'E';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_F].IsDown)
                                {
                                    newInput = 'F';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_G].IsDown)
                                {
                                    newInput = 'G';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_H].IsDown)
                                {
                                    newInput = 'H';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_I].IsDown)
                                {
                                    newInput = 'I';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_J].IsDown)
                                {
                                    newInput = 'J';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_K].IsDown)
                                {
                                    newInput = 'K';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_L].IsDown)
                                {
                                    newInput = 'L';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_M].IsDown)
                                {
                                    newInput = 'M';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_N].IsDown)
                                {
                                    newInput = 'N';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_O].IsDown)
                                {
                                    newInput = 'O';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_P].IsDown)
                                {
                                    newInput = 'P';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_Q].IsDown)
                                {
                                    newInput = 'Q';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_R].IsDown)
                                {
                                    newInput = 'R';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_S].IsDown)
                                {
                                    newInput = 'S';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_T].IsDown)
                                {
                                    newInput = 'T';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_U].IsDown)
                                {
                                    newInput = 'U';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_V].IsDown)
                                {
                                    newInput = 'V';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_W].IsDown)
                                {
                                    newInput = 'W';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_X].IsDown)
                                {
                                    newInput = 'X';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_Y].IsDown)
                                {
                                    newInput = 'Y';
                                }
                                else if (InputDetect.PlayerTwo[InputDetect.INPUT_Z].IsDown)
                                {
                                    newInput = 'Z';
                                }
                            }
                            catch
                            {
                                // Use keyboard if multi-input is not working
                                foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
                                {
                                    if (Input.GetKeyDown(key) && key.ToString() != null)                // Has enum value
                                    {
                                        if (Regex.IsMatch(key.ToString(), "^[a-zA-Z]$"))                 // Letters only!
                                        {
                                            newInput = key.ToString()[0];       // Letter count is exactly one
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Use keyboard controls if player two is unassigned
                            foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
                            {
                                if (Input.GetKeyDown(key) && key.ToString() != null)                // Has enum value
                                {
                                    if (Regex.IsMatch(key.ToString(), "^[a-zA-Z]$"))                 // Letters only!
                                    {
                                        newInput = key.ToString()[0];       // Letter count is exactly one
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        newInput = ' ';
                    }
                }
            }

            if (newInput != ' ')
            {
                // See how early/late last frame's beat was.
                float input = Sound.PlayerBeatDeviation;

                float newBeatDeviation = BattleFunctions.PlayerDeviation(input, false);     // Pass this float through the formula
            
                // If the beat is less than zero, it's about to arrive; if it's greater than zero, it's already passed.
                if (newBeatDeviation >= 0.0F && beatNumber > 4)             // Make sure the last beat is the last beat
                {
                    // Ignore double input
                    if (response[beatNumber - 4 - 1] == '.')     // Don't change if already chosen
                    {
                        // A response only earns timing grades when it matches the letter the diss
                        // left in the same slot. Any other key is WRONG and scores a flub.
                        if (newInput == diss[beatNumber - 4 - 1])           // Cursor display
                        {
                            int i = beatNumber - 4 - 1;
                            if (i < 0)
                            {
                                i = 0;
                            }

                            FeedbackType feedback = FeedbackType.MISS;

                            // Set the beat's arrow color to the color of the audio thump, assuming it hit a note.
                            if (Math.Abs(newBeatDeviation) < PLAYER_PERFECT_THRESHOLD)    // Is this the closest it can get to -1.0 seconds?
                            {
                                feedback = FeedbackType.PERFECT;
                                response[beatNumber - 4 - 1] = newInput;
                                dissPoints += PERFECT_POINTS;
                                BattleFunctions.scoreSubtotal += 10;                        // Increase for score during setup phase
                            }
                            else if (Math.Abs(newBeatDeviation) < PLAYER_GREAT_THRESHOLD) {
                                feedback = FeedbackType.GREAT;
                                response[beatNumber - 4 - 1] = newInput;
                                dissPoints += GREAT_POINTS;
                                BattleFunctions.scoreSubtotal += 5;                         // Increase for score during setup phase
                            }
                            else if (Math.Abs(newBeatDeviation) < PLAYER_GOOD_THRESHOLD) {
                                feedback = FeedbackType.GOOD;
                                response[beatNumber - 4 - 1] = newInput;
                                dissPoints += GOOD_POINTS;
                                BattleFunctions.scoreSubtotal++;                            // Increase for score during setup phase
                            }
                            else
                            {
                                feedback = FeedbackType.MISS;
                                response[beatNumber - 4 - 1] = '0';           // Insult beat
                                dissPoints += FLUB_POINTS;
                            }

                            beatWindow.Feedback(feedback, i);
                        }
                        else
                        {
                            beatWindow.Feedback(FeedbackType.WRONG, beatNumber - 4 - 1);
                            response[beatNumber - 4 - 1] = '0';                  // Insult beat

                            dissPoints += FLUB_POINTS;

                            // Increment dissInputs if responding to blank space too
                            if (diss[beatNumber - 4 - 1] == '.' || diss[beatNumber - 4 - 1] == ' ')
                            {
                                dissInputs++;
                            }
                        }
                    }
                }
                else if (newBeatDeviation < 0.0F && beatNumber < totalBeats + 4 && response[beatNumber - 4] == '.')
                {
                    int i = beatNumber - 4;       // Get array offset, make sure this value is not negative
                    if (i < 0)
                    {
                        i = 0;
                    }

                    FeedbackType feedback = FeedbackType.WRONG;

                    // Determine where the arrow should go
                    if (newInput == diss[beatNumber - 4])
                    {
                        // Set the beat's arrow color to the color of the audio thump, assuming it hit a note.
                        if (Math.Abs(newBeatDeviation) < PLAYER_PERFECT_THRESHOLD)             // Is this the closest it can get to -1.0 seconds?
                        {
                            feedback = FeedbackType.PERFECT;
                            response[beatNumber - 4] = newInput;
                            dissPoints += PERFECT_POINTS;
                            BattleFunctions.scoreSubtotal += 10;                              // Increase for score during setup phase
                        }
                        else if (Math.Abs(newBeatDeviation) < PLAYER_GREAT_THRESHOLD)
                        {
                            feedback = FeedbackType.GREAT;
                            response[beatNumber - 4] = newInput;
                            dissPoints += GREAT_POINTS;
                            BattleFunctions.scoreSubtotal += 5;                               // Increase for score during setup phase
                        }
                        else if (Math.Abs(newBeatDeviation) < PLAYER_GOOD_THRESHOLD)
                        {
                            feedback = FeedbackType.GOOD;
                            response[beatNumber - 4] = newInput;
                            dissPoints += GOOD_POINTS;
                            BattleFunctions.scoreSubtotal++;                                  // Increase for score during setup phase
                        }
                        else
                        {
                            feedback = FeedbackType.MISS;
                            response[beatNumber - 4] = '0';                       // Insult beat
                            dissPoints += FLUB_POINTS;
                        }
                    }
                    else
                    {
                        feedback = FeedbackType.WRONG;
                        response[beatNumber - 4] = '0';                           // Insult beat
                        dissPoints += FLUB_POINTS;

                        // Increment dissInputs on miss
                        if (diss[beatNumber - 4] == '.' || diss[beatNumber - 4] == ' ')
                        {
                            dissInputs++;
                        }
                    }

                    beatWindow.Feedback(feedback, i);
                }
            }

            // Player one boo on response beats
            if (beatNumber > 4 && beatNumber <= totalBeats + 4 && Sound.PlayerBeatDeviation < 0.0F && response[beatNumber - 4 - 1] == '.' && diss[beatNumber - 4 - 1] != ' ' &&
                diss[beatNumber - 4 - 1] != '.'  )
            {
                beatWindow.Feedback(FeedbackType.MISS, beatNumber - 4 - 1);
                response[beatNumber - 4 - 1] = '0';           // Insult beat
                dissPoints += FLUB_POINTS;
            }
        }
    }

    /// <summary>
    /// Computer timing for second portion of beat.
    /// </summary>
    private void ComputerReaction()
    {
        beatThrob -= Time.deltaTime * 3.0F;     // Quickly decay the beat throb
        beatFlash -= Time.deltaTime * 4.0F;     // Quickly decay the beat flash

        if (beatNumber > totalBeats + 4 && !beatWindow.Terminated)
        {
            beatWindow.Close();
        }
        else if (beatNumber > 4 && computerInput[beatNumber - 4 - 1].targetDeviation >= 0.0F 
            && computerInput[beatNumber - 4 - 1].targetKey != '.' &&
            computerInput[beatNumber - 4 - 1].targetKey != ' ' && response[beatNumber - 4 - 1] == '.')
        {
            // See how early/late last frame's beat was.
            float input = Sound.BeatDeviation;

            int i = beatNumber - 4 - 1;
            if (i < 0)
            {
                i = 0;
            }

            // Check if the player is on schedule to call a higher count
            if (input >= computerInput[i].targetDeviation)
            {
                FeedbackType feedback = FeedbackType.PERFECT;

                // Determine where the arrow should go
                if (computerInput[i].targetKey == diss[i])
                {
                    // Set the beat's arrow color to the color of the audio thump, assuming it hit a note.
                    if (Math.Abs(input) < PERFECT_THRESHOLD || Math.Abs(input) < GREAT_THRESHOLD || Math.Abs(input) < GOOD_THRESHOLD)
                    {
                        response[i] = computerInput[i].targetKey;
                        beatWindow.SetLetter(Color.white, i, response[i]);          // Put the player input in immediately
                    }
                    
                    // Set the beat's arrow color to the color of the audio thump, assuming it hit a note.
                    if (Math.Abs(input) < PERFECT_THRESHOLD)                        // Is this the closest it can get to -1.0 seconds?
                    {
                        feedback = FeedbackType.PERFECT;
                        dissPoints += PERFECT_POINTS;
                    }
                    else if (Math.Abs(input) < GREAT_THRESHOLD)
                    {
                        feedback = FeedbackType.GREAT;
                        dissPoints += GREAT_POINTS;
                    }
                    else if (Math.Abs(input) < GOOD_THRESHOLD)
                    {
                        feedback = FeedbackType.GOOD;
                        dissPoints += GOOD_POINTS;
                    } else {
                        feedback = FeedbackType.MISS;
                        response[i] = '0';                                          // Insult beat
                        dissPoints += FLUB_POINTS;
                    }
                }
                else
                {
                    feedback = FeedbackType.WRONG;
                    response[i] = '0';                                              // Insult beat
                    dissPoints += FLUB_POINTS;

                    // Increment dissInputs on miss
                    if (diss[i] == '.' || diss[i] == ' ')
                    {
                        dissInputs++;
                    }
                }

                beatWindow.Feedback(feedback, i);
            }
        } else if (beatNumber >= 4 && beatNumber < totalBeats + 4 && computerInput[beatNumber - 4].targetDeviation < 0.0F 
            && computerInput[beatNumber - 4].targetKey != '.' &&
            computerInput[beatNumber - 4].targetKey != ' ' && response[beatNumber - 4] == '.')
        {
            // See how early/late last frame's beat was.
            float input = Sound.BeatDeviation;

            // Index based on full range of deviations
            if (input < 0.0F && input >= computerInput[beatNumber - 4].targetDeviation)
            {
                int i = beatNumber - 4;       // Get array offset, make sure this value is not negative
                if (i < 0)
                {
                    i = 0;
                }

                FeedbackType feedback;
                if (computerInput[beatNumber - 4].targetKey == diss[beatNumber - 4])
                {
                    // Set the beat's arrow color to the color of the audio thump, assuming it hit a note.
                    if (Math.Abs(input) < GOOD_THRESHOLD)                 // No point showing off if the animation and setup security isn't here
                    {
                        response[i] = computerInput[i].targetKey;
                        beatWindow.SetLetter(Color.white, i, response[i]);          // Put the player input in immediately
                    }

                    // Set the beat's arrow color to the color of the audio thump, assuming it hit a note.
                    if (Math.Abs(input) < PERFECT_THRESHOLD)             // Is this the closest it can get to -1.0 seconds?
                    {
                        feedback = FeedbackType.PERFECT;
                        dissPoints += PERFECT_POINTS;
                    }
                    else if (Math.Abs(input) < GREAT_THRESHOLD)
                    {
                        feedback = FeedbackType.GREAT;
                        dissPoints += GREAT_POINTS;
                    }
                    else if (Math.Abs(input) < GOOD_THRESHOLD)
                    {
                        feedback = FeedbackType.GOOD;
                        dissPoints += GOOD_POINTS;
                    }
                    else
                    {
                        feedback = FeedbackType.MISS;
                        response[i] = '0';                                      // Insult beat
                        dissPoints += FLUB_POINTS;
                    }
                }
                else
                {
                    feedback = FeedbackType.WRONG;
                    response[beatNumber - 4] = '0';                       // Insult beat
                    dissPoints += FLUB_POINTS;

                    // Increment dissInputs on miss
                    if (diss[beatNumber - 4] == '.' || diss[beatNumber - 4] == ' ')
                    {
                        dissInputs++;
                    }
                }

                beatWindow.Feedback(feedback, i);
            }
        }

        // Computer sound on response beats
        if (beatNumber > 4 && beatNumber <= totalBeats + 4 && Sound.BeatDeviation < 0.0F && response[beatNumber - 4 - 1] == '.' && diss[beatNumber - 4 - 1] != ' ' &&
            diss[beatNumber - 4 - 1] != '.')
        {
            beatWindow.Feedback(FeedbackType.MISS, beatNumber - 4 - 1);
            response[beatNumber - 4 - 1] = '0';           // Insult beat
            dissPoints += FLUB_POINTS;
        }
    }

    /// <summary>
    /// Computer timing for first portion of beat.
    /// </summary>
    private void ComputerAction()
    {
        beatThrob -= Time.deltaTime * 3.0F;     // Quickly decay the beat throb
        beatFlash -= Time.deltaTime * 4.0F;     // Quickly decay the beat flash

        if (beatNumber > totalBeats + 4 && !beatWindow.Terminated)
        {
            beatWindow.Close();
        }
        else if (beatNumber > 4 && computerInput[beatNumber - 4 - 1].targetDeviation >= 0.0F 
            && computerInput[beatNumber - 4 - 1].targetKey != ' ' &&
            computerInput[beatNumber - 4 - 1].targetKey != ' ' && diss[beatNumber - 4 - 1] == ' ')
        {
            // See how early/late last frame's beat was.
            float input = Sound.BeatDeviation;
            if (input >= computerInput[beatNumber - 4 - 1].targetDeviation)
            {
                dissInputs++;

                FeedbackType feedback = FeedbackType.MISS;
                int i = beatNumber - 4 - 1;
                if (i < 0)
                {
                    i = 0;
                }

                // Score and SFX don't activate until GOOD range, so don't show an arrow until then
                if (Math.Abs(input) < PERFECT_THRESHOLD || Math.Abs(input) < GREAT_THRESHOLD || Math.Abs(input) < GOOD_THRESHOLD)
                {
                    // The computer's letter is only written into diss on a graded hit. A miss
                    // leaves '.', so the human answering back sees no letter for that slot.
                    diss[beatNumber - 4 - 1] = computerInput[beatNumber - 4 - 1].targetKey;
                    beatWindow.SetLetter(Color.black, beatNumber - 4 - 1, (computerInput[beatNumber - 4 - 1].targetKey));          // Put the computer input in immediately
                }

                // Set the beat's arrow color to the color of the audio thump, assuming it hit a note.
                if (Math.Abs(input) < PERFECT_THRESHOLD)             // Is this the closest it can get to -1.0 seconds?
                {
                    feedback = FeedbackType.PERFECT;
                    dissPoints += PERFECT_POINTS;
                }
                else if (Math.Abs(input) < GREAT_THRESHOLD)
                {
                    feedback = FeedbackType.GREAT;
                    dissPoints += GREAT_POINTS;
                }
                else if (Math.Abs(input) < GOOD_THRESHOLD)
                {
                    feedback = FeedbackType.GOOD;
                    dissPoints += GOOD_POINTS;
                }
                else
                {
                    feedback = FeedbackType.MISS;
                    diss[beatNumber - 4 - 1] = '.';       // Allow further input
                    dissPoints += FLUB_POINTS;
                }
              
                // Send feedback value to the beat window
                beatWindow.Feedback(feedback, i);
            }
        }
        else if (beatNumber >= 4 && beatNumber < totalBeats + 4 && computerInput[beatNumber - 4].targetDeviation < 0.0F 
            && computerInput[beatNumber - 4].targetKey != ' ' &&
            computerInput[beatNumber - 4].targetKey != ' ' && diss[beatNumber - 4] == ' ')
        {
            // See how early/late last frame's beat was.
            float input = Sound.BeatDeviation;

            int i = beatNumber - 4;
            if (i < 0)
            {
                i = 0;
            }

            if (input < 0.0F && input >= computerInput[i].targetDeviation)
            {
                dissInputs++;

                FeedbackType feedback = FeedbackType.MISS;
                
                // Score and SFX don't activate until GOOD range, so don't show an arrow until then
                if (Math.Abs(input) < PERFECT_THRESHOLD || Math.Abs(input) < GREAT_THRESHOLD || Math.Abs(input) < GOOD_THRESHOLD)
                {
                    diss[i] = computerInput[i].targetKey;
                    beatWindow.SetLetter(Color.black, i, (computerInput[i].targetKey));          // Put the computer input in immediately
                }

                // Set the beat's arrow color to the color of the audio thump, assuming it hit a note.
                if (Math.Abs(input) < PERFECT_THRESHOLD)
                {
                    feedback = FeedbackType.PERFECT;
                    dissPoints += PERFECT_POINTS;
                }
                else if (Math.Abs(input) < GREAT_THRESHOLD)
                {
                    feedback = FeedbackType.GREAT;
                    dissPoints += GREAT_POINTS;
                }
                else if (Math.Abs(input) < GOOD_THRESHOLD)
                {
                    feedback = FeedbackType.GOOD;
                    dissPoints += GOOD_POINTS;
                }
                else
                {
                    feedback = FeedbackType.MISS;
                    diss[i] = '.';                                     // Allow further input
                    dissPoints += FLUB_POINTS;
                }
            
                // Send feedback value to the beat window
                beatWindow.Feedback(feedback, i);
            }
        }
    }

    /// <summary>
    /// Get announcer text based on damage.
    /// </summary>
    /// <param name="damage">Tally for damage</param>
    /// <param name="isRetort">Result is for a retort</param>
    /// <returns>Announcer text</returns>
    private string AnnouncerResult(int damage, bool isRetort)
    {
        int pick;
        if (isRetort)
        {
            if (damage > GREAT_POINTS)
            {
                pick = Randomizer.RandomInt(0, popBurnCounts.Length - 1, popBurnCounts);
                popBurnCounts[pick]++;

                switch (pick)
                {
                    case 0:
                        {
                            return "BRUTAL";
                        }
                    case 1:
                        {
                            return "HOLY SHIT";
                        }
                    case 2:
                        {
                            return "SUPER SLAM";
                        }
                    case 3:
                        {
                            return "OH SNAP";
                        }
                    case 4:
                        {
                            return "HARSH";
                        }
                    case 5:
                        {
                            return "TOTAL OWNAGE";
                        }
                    case 6:
                        {
                            return "GREAT COMEBACK";
                        }
                    case 7:
                        {
                            return "RADICAL RETORT";
                        }
                }
                
            }
            else if (damage >= GOOD_ENOUGH_POINTS)
            {
                pick = Randomizer.RandomInt(0, popDissCounts.Length - 1, popDissCounts);
                popDissCounts[pick]++;

                switch (pick)
                {
                    case 0:
                        {
                            return "ICE BURN";
                        }
                    case 1:
                        {
                            return "NASTY DISS";
                        }
                    case 2:
                        {
                            return "SICK PUT-DOWN";
                        }
                    case 3:
                        {
                            return "WHAMMY";
                        }
                    case 4:
                        {
                            return "SHADY";
                        }
                    case 5:
                        {
                            return "OWNAGE";
                        }
                    case 6:
                        {
                            return "GOOD COMEBACK";
                        }
                    case 7:
                        {
                            return "NICE RETORT";
                        }
                }
            }
            else
            {
                pick = Randomizer.RandomInt(0, popLameCounts.Length - 1, popLameCounts);
                popLameCounts[pick]++;

                switch (pick)
                {
                    case 0:
                        {
                            return "LAME";
                        }
                    case 1:
                        {
                            return "YOU SUCK";
                        }
                    case 2:
                        {
                            return "DERP";
                        }
                    case 3:
                        {
                            return "SCRUB";
                        }
                    case 4:
                        {
                            return "SUB-PAR SLAM";
                        }
                    case 5:
                        {
                            return "*FART*";
                        }
                    case 6:
                        {
                            return "CRAP COMEBACK";
                        }
                    case 7:
                        {
                            return "U MAD";
                        }
                }
            }

            
        }
        else
        {
            if (damage > GREAT_POINTS)
            {
                pick = Randomizer.RandomInt(0, popBurnCounts.Length - 1, popBurnCounts);
                popBurnCounts[pick]++;

                switch (pick)
                {
                    case 0:
                        {
                            return "BRUTAL";
                        }
                    case 1:
                        {
                            return "HOLY SHIT";
                        }
                    case 2:
                        {
                            return "SUPER SLAM";
                        }
                    case 3:
                        {
                            return "OH SNAP";
                        }
                    case 4:
                        {
                            return "HARSH";
                        }
                    case 5:
                        {
                            return "TOTAL OWNAGE";
                        }
                    case 6:
                        {
                            return "ROASTED";
                        }
                    case 7:
                        {
                            return "REKT";
                        }
                }

            }
            else if (damage >= GOOD_ENOUGH_POINTS)
            {
                pick = Randomizer.RandomInt(0, popDissCounts.Length - 1, popDissCounts);
                popDissCounts[pick]++;

                switch (pick)
                {
                    case 0:
                        {
                            return "ICE BURN";
                        }
                    case 1:
                        {
                            return "NASTY DISS";
                        }
                    case 2:
                        {
                            return "SICK PUT-DOWN";
                        }
                    case 3:
                        {
                            return "WHAMMY";
                        }
                    case 4:
                        {
                            return "SHADY";
                        }
                    case 5:
                        {
                            return "OWNAGE";
                        }
                    case 6:
                        {
                            return "THEY MAD";
                        }
                    case 7:
                        {
                            return "ZING";
                        }
                }
            }
            else
            {
                // The first-diss lame list draws from a narrower upper bound than the retort list.
                // This keeps the two comeback lines out of calls on a first diss.
                pick = Randomizer.RandomInt(0, popLameCounts.Length - 3, popLameCounts);
                popLameCounts[pick]++;
                
                switch (pick)
                {
                    case 0:
                        {
                            return "LAME";
                        }
                    case 1:
                        {
                            return "YOU SUCK";
                        }
                    case 2:
                        {
                            return "DERP";
                        }
                    case 3:
                        {
                            return "SCRUB";
                        }
                    case 4:
                        {
                            return "SUB-PAR SLAM";
                        }
                    case 5:
                        {
                            return "*FART*";
                        }
                }
            }

        }

        // This is reached only if the randomizer returns an index that the matching switch does
        // not list.
        return "ERROR";
    }

    /// <summary>
    /// Strip out periods, spaces and insult beats before saving to playback
    /// </summary>
    /// <param name="originalDiss"></param>
    /// <returns></returns>
    public static string StrippedDiss(char[] originalDiss)
    {
        // Diss pattern
        StringBuilder dissPattern = new StringBuilder();

        // Append clear diss to string
        for (int i = 0; i < originalDiss.Length; i++)
        {
            if (originalDiss[i] != ' ' && originalDiss[i] != '.' && originalDiss[i] != '0')
            {
                dissPattern.Append(originalDiss[i]);
            }
        }
        
        return dissPattern.ToString();
    }

    /// <summary>
    /// Called on every beat event.
    /// Makes beatcons "throb" and flash.
    /// Also alternates diss and response beat displays.
    /// </summary>
    private void Music_onBeatCallback(TIMELINE_BEAT_PROPERTIES beat)
    {
        // Don't fire any beat events while game is paused
        if (GameState.Paused)
        {
            return;
        }

        // allBeats is never reset. The "allBeats % 4 == 0" tests use it to find bar starts, while
        // beatNumber is reset at every phase.
        allBeats++;                                                                 // Store all beats even if armed in the beat window
        beatNumber++;
        beatThrob = MAXIMUM_BEAT_THROB;
        beatFlash = 1.2f;

        // Refresh beat window
        beatWindow.UpdateBeatWindow(beatNumber, beatFlash, totalBeats, battleState, diss, response);

        // Player one diss phase- chirp on new beat.
        if (beatWindow.Ready)
        {
            if (battleState == BattleState.PLAYER_ONE_ACT || battleState == BattleState.PLAYER_ONE_REACT || battleState == BattleState.PLAYER_ONE_RETORT)
            {
                beatWindow.CountDown(Color.white, beatNumber);
            }
            else if (battleState == BattleState.PLAYER_TWO_ACT || battleState == BattleState.PLAYER_TWO_REACT || battleState == BattleState.PLAYER_TWO_RETORT)
            {
                // Player two diss phase
                if (beatWindow.Ready)
                {
                    beatWindow.CountDown(Color.black, beatNumber);
                }

            } 
        }
    }

    /// <summary>
    /// Are there any pops on screen?
    /// </summary>
    private bool TextpopsTerminated
    {
        // GetComponentsInChildren includes the canvas's own transform, so a count of one means no
        // text pops are active.
        get
        {
            Transform[] children = popCanvas.GetComponentsInChildren<Transform>();
            if (children.Length <= 1)
            {
                return true;
            }

            return false;
        }
    }
}
