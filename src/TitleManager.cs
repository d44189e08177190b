/*
 * Runs the title scene as a state machine whose current state is held in currentState. On a first
 * visit, Start fades the team card in. Handlers subscribed to Music's onStory, onStoryOut and
 * onCrash then move through the story card to the logo drop. After that a "press start" prompt
 * pulses with the music's beats. Once Return is pressed, Update reads arrow, Return and Escape
 * keys each frame for whichever menu is active. It moves a highlighted Toggle and the spinning
 * pointer image beside it, writes settings into the static GameState, and requests scene changes
 * through GameState. The static firstVisit flag outlives a scene reload and decides whether the
 * intro plays or the scene jumps straight to the logo drop, while OnDestroy removes every Music
 * subscription that Start made.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using FMOD.Studio;

public class TitleManager : MonoBehaviour
{
    /// <summary>
    /// Intro card shown at full alpha on a first visit, faded out by GoToStory and destroyed the
    /// first time Update reaches the title menu.
    /// </summary>
    public CanvasGroup teamCanvas;

    /// <summary>
    /// Set to zero alpha in Start, faded in by GoToStory, faded out by GoToTitleCrash, and
    /// destroyed along with the team card once the title menu is reached.
    /// </summary>
    public CanvasGroup storyCanvas;

    /// <summary>
    /// Held at zero alpha during the first-visit intro; GoToTitleCrash fades it in and TitleCrash
    /// forces it fully visible.
    /// </summary>
    public CanvasGroup titleCanvas;

    /// <summary>
    /// Starts black in Start; while in PRESS_START the beat handler tweens it between startColor
    /// and black, and leaving PRESS_START tweens it back to black.
    /// </summary>
    public TextMeshProUGUI pressStart;

    /// <summary>
    /// Tweened to black over MAXIMUM_SMACK_FLASH seconds when Return leaves the press-start screen.
    /// </summary>
    public TextMeshProUGUI llc;

    /// <summary>
    /// Tweened to white over MAXIMUM_SMACK_FLASH seconds when Return leaves the press-start screen.
    /// </summary>
    public TextMeshProUGUI version;

    /// <summary>
    /// Colour the press-start text fades to, over 0.25 seconds, on the beats where smackIn turns
    /// true.
    /// </summary>
    public Color startColor;

    /// <summary>
    /// Placed above the top of the screen by Start and dropped into view by TitleCrash.
    /// </summary>
    public Image titleLogo;

    /// <summary>
    /// Shrunk to 24 by 24 and hidden in Start; the first pass through TITLE_MENU_STATE grows it to
    /// 240 by 156 and then shows the title options.
    /// </summary>
    public Image menuWindow;

    /// <summary>
    /// Kept disabled at 24 by 24 until the title menu grows it to 226 by 147 alongside the menu
    /// window.
    /// </summary>
    public Image gradient;

    /// <summary>
    /// Menu panels. Each Show* method activates one panel and deactivates the others it lists.
    /// resolutionConfirm is switched only by the video and confirm branches of Update, never by a
    /// Show* method.
    /// </summary>
    public GameObject titleMenuOptions;
    public GameObject optionsMenuOptions;
    public GameObject volumeMenuOptions;
    public GameObject videoOptions;
    public GameObject clearConfirm;
    public GameObject resolutionConfirm;
    /// <summary>
    /// Unlike the other panels, Start does not hide this one; it is turned on or off only by the
    /// Show* methods.
    /// </summary>
    public GameObject accessibilityOptions;

    /// <summary>
    /// Intro tween lengths in seconds. GoToStory uses teamFadeOutDuration followed by
    /// storyFadeInDuration, and GoToTitleCrash uses storyFadeOutDuration.
    /// </summary>
    public float teamFadeInDuration;

    public float teamDuration;

    public float teamFadeOutDuration;

    public float storyFadeInDuration;

    public float storyDuration;

    public float storyFadeOutDuration;

    

    

    /// <summary>
    /// Selects which branch of Update handles input. A value with no branch, such as LOGO_STATE,
    /// TRANSITION_STATE or TO_TUTORIAL_STATE, leaves Update reading no menu keys, which is how
    /// input stops after a scene change has been requested.
    /// </summary>
    int currentState;
    const int LOGO_STATE = 0;
    const int INTRO_STATE = 1;
    const int DROP_TITLE_STATE = 2;
    const int TITLE_MENU_STATE = 3;
    const int OPTIONS_MENU_STATE = 4;
    const int TUTORIAL_MENU_STATE = 5;
    const int VOLUME_MENU_STATE = 6;
    const int TO_STORY_STATE = 7;
    const int TO_VERSUS_STATE = 8;
    const int TO_TUTORIAL_STATE = 10;
    const int VIDEO_OPTIONS_STATE = 11;
    const int PRESS_START = 15;
    const int CLEAR_DATA_STATE = 16;
    const int CONFIRM_RES_STATE = 17;
    const int TRANSITION_STATE = 18;
    const int ACCESSIBILITY_STATE = 19;

    /// <summary>
    /// Seconds for the colour tweens on pressStart, llc and version when the player leaves the
    /// press-start screen.
    /// </summary>
    const float MAXIMUM_SMACK_FLASH = 1.2f;

    /// <summary>
    /// Static, so it keeps its value across reloads of this scene. True makes Start play the intro
    /// and lets TITLE_MENU_STATE run its one-time window-grow tween, which clears it. On a return
    /// visit Start sees false, but TitleCrash sets it back to true, so the window still grows once.
    /// </summary>
    public static bool firstVisit = true;

    /// <summary>
    /// Seconds during which Return is ignored after a handled press; only the intro, press-start
    /// and title-menu Return checks consult it.
    /// </summary>
    const float COOLDOWN = 1f;

    /// <summary>
    /// Seconds a newly chosen resolution stays before CONFIRM_RES_STATE restores the previous one.
    /// </summary>
    static float
        RES_COUNTDOWN = 10f;

    //Title menu component definitions together !
    public Toggle
        arcade,
        versus,
        tutorial,
        options,
        gallery,
        exit;
    /// <summary>
    /// Options menu toggles; the Down-arrow order is video, volume, accessibility, credits,
    /// clearData, optionsBack, then back to video.
    /// </summary>
    [Space]
    public Toggle video, credits, volume, clearData, optionsBack, accessibility;
    /// <summary>
    /// Volume menu toggles; the Down-arrow order is volSFX, volVoice, volMusic, volLatency,
    /// volBack, wrapping round.
    /// </summary>
    [Space]
    public Toggle volSFX, volVoice, volMusic, volBack, volLatency;
    /// <summary>
    /// Video menu toggles; the Down-arrow order is tFullscreen, t640, t1024, t1280, tBack, wrapping
    /// round.
    /// </summary>
    [Space]
    public Toggle tFullscreen, t640, t1024, t1280, tBack;
    /// <summary>
    /// Clear-data confirmation; there are only two entries, so either arrow swaps between them.
    /// </summary>
    [Space]
    public Toggle clearYes, clearNo;
    /// <summary>
    /// Rewritten every frame in CONFIRM_RES_STATE with the seconds left, rounded by F0, so a
    /// resTimer of 9.6 shows "10".
    /// </summary>
    [Space, Header("Resolution Confirm")]
    public TextMeshProUGUI revertMsg;
    public Toggle
        keepCurrent,
        revertRes;
    /// <summary>
    /// Accessibility toggles; the Down-arrow order is aAnimation, aOpenDyslexic, aBack, wrapping
    /// round.
    /// </summary>
    [Space, Header("Accessibility Menu")]
    public Toggle
        aAnimation,
        aSubtitles,
        aOpenDyslexic,
        aBack;
    /// <summary>
    /// Set from GameState flags by ShowAccessibilityOptions and rewritten each time Return flips a
    /// flag.
    /// </summary>
    public TextMeshProUGUI
        animationLabel,
        subtitleLabel,
        dyslexicLabel;
    /// <summary>
    /// Volume labels show the value times ten with no decimals, so 0.7 reads "SFX: 7"; the latency
    /// label shows two decimals, such as "LATENCY: 0.15".
    /// </summary>
    [Space, Header("Audio Labels")]
    public TextMeshProUGUI
        volSFXLabel,
        volVoiceLabel,
        volMusicLabel,
        calAudioLabel;
    /// <summary>
    /// Phase of the press-start pulse, flipped on each qualifying beat: true fades to startColor,
    /// false fades to black.
    /// </summary>
    bool smackIn = true;
    /// <summary>
    /// Counts down to zero in Update and is clamped there, so the Return checks that require
    /// exactly 0 eventually pass.
    /// </summary>
    float keyCooldown;
    /// <summary>
    /// Seconds left before the resolution confirm dialog reverts; set from RES_COUNTDOWN each time
    /// a resolution is chosen.
    /// </summary>
    float resTimer;
    /// <summary>
    /// Resolution in effect before the latest Return in the video menu; restored on revert or
    /// timeout. The starting values only matter if no Return was read there.
    /// </summary>
    int oldX = 640, oldY = 480;

    /// <summary>
    /// Seconds of idling on the press-start screen before the high-score table scrolls.
    /// </summary>
    [Space, Header("High Score")]
    public float scoreCountdown;

    /// <summary>
    /// Overwritten from scoreCountdown in Start, so this initial 10 is not what the first countdown
    /// uses.
    /// </summary>
    float scoreTimer = 10F;

    /// <summary>
    /// Its Canvas sortingOrder is raised to 6 while scrolling and dropped to -3 when Return
    /// dismisses it; it is destroyed on entering the title menu.
    /// </summary>
    public CanvasGroup highScoreCanvas;

    /// <summary>
    /// Parked at local Y -500 and tweened up to 400 during a scroll.
    /// </summary>
    public RectTransform allScores;

    /// <summary>
    /// Must hold at least ten entries, because FillHighScoreTable indexes 0 to 9 into this array,
    /// scoreSprites and GameState.HighScores.
    /// </summary>
    public TextMeshProUGUI[] scoreText;

    public Image[] scoreSprites;

    /// <summary>
    /// Indexed by a high-score entry's fighter value cast to int, so each array needs a sprite at
    /// every index those values can reach.
    /// </summary>
    public Sprite[] littlePortraits, littleAltPortraits;
    //highscores
    bool scrollingHighScores;

    //Pointer Stuff
    public float pointerSpinSpeed;
    /// <summary>
    /// Counts down from pointerSpinSpeed, the number of seconds each pointer frame is shown; when
    /// it reaches zero the pointer advances one sprite.
    /// </summary>
    float pointerSpinTimer;
    /// <summary>
    /// Needs at least four sprites, because pointerSpin cycles through 0, 1, 2, 3.
    /// </summary>
    public Sprite[] pointerSprites;
    /// <summary>
    /// The Image that GetComponentInChildren finds on the highlighted toggle, searching the
    /// toggle's own object before its children. It stays null until a menu first highlights
    /// something, so no spinning happens before then.
    /// </summary>
    Image currentPointer;
    int pointerSpin;
    /// <summary>
    /// Ensures the beat delegate is removed only once: either on leaving press start or in
    /// OnDestroy, whichever comes first.
    /// </summary>
    bool subscribedToBeatCallback;
    /// <summary>
    /// Counts every beat delivered since subscription, in any state, so the pulse parity depends on
    /// beats heard during the intro too.
    /// </summary>
    int beatNumber = 0;

    /// <summary>
    /// Guards the one-time destruction of the intro and high-score canvases in TITLE_MENU_STATE.
    /// </summary>
    bool destroyedPretitles;
    
	/// <summary>
	/// Puts every element into its pre-title layout, then either plays the intro (first visit) or
	/// skips straight to the logo drop. Both paths subscribe the same Music handlers and fill the
	/// labels.
	/// </summary>
	void Start() {	
		
        Vector2 localPoint;
        
        // Converts a screen point centred horizontally and 250 pixels above the top edge into the
        // logo rect's local space, with a null camera, so the logo starts out of view and
        // TitleCrash can drop it in.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(titleLogo.rectTransform,
            new Vector2((Screen.width / 2), Screen.height + 250f),
            null,
            out localPoint);
        titleLogo.transform.localPosition = localPoint;
        storyCanvas.alpha = 0f;

        pressStart.color = Color.black;

        // The window and the gradient start small and hidden so the first title-menu pass can grow
        // them into view.
        menuWindow.rectTransform.sizeDelta = new Vector2(24f, 24f);
        menuWindow.gameObject.SetActive(false);
        gradient.rectTransform.sizeDelta = new Vector2(24f, 24f);
        gradient.enabled = false;

        titleMenuOptions.SetActive(false);
        optionsMenuOptions.SetActive(false);
        volumeMenuOptions.SetActive(false);
        videoOptions.SetActive(false);
        clearConfirm.SetActive(false);
        resolutionConfirm.SetActive(false);

        //Pointer Things
        pointerSpinTimer = pointerSpinSpeed;

        // Parks the score list below the view and hides the table; scoreTimer starts the idle
        // countdown that triggers scrolling.
        allScores.localPosition = new Vector2(0f, -500f);
        highScoreCanvas.alpha = 0f;
        scoreTimer = scoreCountdown;
      
        // Blocks Return for the first COOLDOWN second, so a key still held from a previous scene
        // does not skip ahead.
        keyCooldown = COOLDOWN;

        // On a first visit, subscriptions, loading, table filling and label text all run inside
        // the callback passed to Fade.FadeIn. Because GameState.Load runs before
        // FillHighScoreTable and the label writes, those read the loaded values.
        if(firstVisit)
        {
            // INTRO_STATE lets Return skip the team and story cards; otherwise the Music handlers
            // drive the progression.
            currentState = INTRO_STATE;
            teamCanvas.alpha = 1f;
            titleCanvas.alpha = 0f;

            Fade.FadeIn(0.5f, true, () =>
           {
               Music.PlayTitleIntro();
               Music.onStory += GoToStory;
               Music.onStoryOut += GoToTitleCrash;
               Music.onCrash += TitleCrash;
               Music.ManageBeatCallbackDelegate(Music_onBeatCallback, true);
               subscribedToBeatCallback = true;
               GameState.Load(); //This is where our config file will be loaded in
                                 //along with gameplay stats
               FillHighScoreTable();
               // Volume is stored from 0 to 1 and shown times ten, so 0.5 formats as "SFX: 5".
               volSFXLabel.text = string.Format("SFX: {0:F0}", GameState.SFXVolume * 10);
               volVoiceLabel.text = string.Format("VOICE: {0:F0}", GameState.VoiceVolume * 10);
               volMusicLabel.text = string.Format("MUSIC: {0:F0}", GameState.MusicVolume * 10);
               calAudioLabel.text = string.Format("LATENCY: {0:0.00}", GameState.Latency);
               InputDetect.ResetDevices();
           }
           );
        }
        else
        {
            // Return visit: the same subscriptions are made at once without calling
            // GameState.Load, and TitleCrash runs immediately, so the team and story cards are
            // never shown.
            Music.onStory += GoToStory;
            Music.onStoryOut += GoToTitleCrash;
            Music.onCrash += TitleCrash;
            Music.ManageBeatCallbackDelegate(Music_onBeatCallback, true);
            subscribedToBeatCallback = true;
            FillHighScoreTable();
            volSFXLabel.text = string.Format("SFX: {0:F0}", GameState.SFXVolume * 10);
            volVoiceLabel.text = string.Format("VOICE: {0:F0}", GameState.VoiceVolume * 10);
            volMusicLabel.text = string.Format("MUSIC: {0:F0}", GameState.MusicVolume * 10);
            calAudioLabel.text = string.Format("LATENCY: {0:0.00}", GameState.Latency);
            InputDetect.ResetDevices();
            teamCanvas.alpha = 0f;
            titleCanvas.alpha = 1f;
            Fade.FadeIn(1f, true);
            TitleCrash();
        }
	}
    /// <summary>
    /// Flips the press-start pulse on every other beat while in PRESS_START. (beatNumber + 3) % 2
    /// is 0 exactly when beatNumber is odd: beat 1 gives 4 % 2 = 0 and flips, beat 2 gives 5 % 2 =
    /// 1 and does not. Since smackIn starts true, the first flip fades to black over 1 second and
    /// the next fades to startColor over 0.25 seconds.
    /// </summary>
    void Music_onBeatCallback(TIMELINE_BEAT_PROPERTIES beat)
    {
        beatNumber++;
        if (currentState == PRESS_START && (beatNumber +3) % 2 == 0)
        {
            smackIn = !smackIn;
            if (smackIn)
            {
                pressStart.DOColor(startColor, 0.25f);
            }
            else
            {
                pressStart.DOColor(Color.black, 1);
            }
        }
    }

    /// <summary>
    /// Handler for Music.onStory: a sequence that fades the team card out and only then fades the
    /// story card in.
    /// </summary>
    void GoToStory()
    {
        Sequence s = DOTween.Sequence();
        s.Append
            (
                teamCanvas.DOFade(0f, teamFadeOutDuration)
            );
        s.Append
            (
                storyCanvas.DOFade(1f, storyFadeInDuration)
            );
    }

    /// <summary>
    /// Handler for Music.onStoryOut: fades the story card out, then fades the title canvas in over
    /// one second.
    /// </summary>
    void GoToTitleCrash()
    {
        Sequence s = DOTween.Sequence();
        s.Append
            (
                storyCanvas.DOFade(0f, storyFadeOutDuration)
            );
        s.Append
            (
                titleCanvas.DOFade(1f, 1f)
            );
    }

    /// <summary>
    /// Handler for Music.onCrash, also called by Start on a return visit and by Update when Return
    /// skips the intro. It forces the canvases straight to their final alphas, which overrides any
    /// intro fade still in progress. It drops the logo, then calls Music.Crash, waits 0.5 seconds,
    /// and calls Music.TitleAnnouncement when the sequence completes.
    /// </summary>
    void TitleCrash()
    {
        // Target world Y for the logo, 64 percent of screen height; on a 1080-pixel-high screen
        // that is 691.2.
        float endHeight = Screen.height * 0.64f;
        teamCanvas.alpha = 0f;
        // Disables the first TextMeshProUGUI found under the story canvas, so that text stays
        // hidden even though the canvas object still exists.
        storyCanvas.GetComponentInChildren<TextMeshProUGUI>().enabled = false;
        storyCanvas.alpha = 0f;
        titleCanvas.alpha = 1f;

        Sequence s = DOTween.Sequence();

        if (firstVisit)
        {
            s.Append
                (
                    titleLogo.transform.DOMoveY(endHeight, 0.3f)
                    );
            s.AppendCallback(() =>
            {
                Music.Crash();
            });
            s.AppendInterval(0.5f);
            s.OnComplete(() =>
            {
                Music.TitleAnnouncement();
            });
        }
        else
        {
            s.Append
                (
                    titleLogo.transform.DOMoveY(endHeight, 0.3f)
                    );
            s.AppendCallback(() =>
            {
                Music.Crash();
            });
            s.AppendInterval(0.5f);
            s.OnComplete(() =>
            {
                Music.TitleAnnouncement();
            });
        }
        // The state is set before the drop tween finishes, so press-start input and beat pulses
        // begin while the logo is still falling.
        currentState = PRESS_START;
        
        // Re-arms the flag so the next entry into TITLE_MENU_STATE runs its window-grow tween
        // once, including on return visits, where Start found it false.
        firstVisit = true;
    }

    /// <summary>
    /// Removes the Music subscriptions made in Start. Removing an event handler that was never
    /// added does nothing in C#, so those three lines need no guard, while the beat delegate goes
    /// through the flag.
    /// </summary>
    private void OnDestroy()
    {
		Music.onStory -= GoToStory;
		Music.onStoryOut -= GoToTitleCrash;
		Music.onCrash -= TitleCrash;
        if(subscribedToBeatCallback)
        {
            Music.ManageBeatCallbackDelegate(Music_onBeatCallback, false);
            subscribedToBeatCallback = false;
        }
    }

	/// <summary>
	/// Each frame: run the Return cooldown, handle input for exactly one state branch, then advance
	/// the pointer animation.
	/// </summary>
	void Update () {
		
        // Clamps to exactly zero because the Return checks compare with 0. For example, 0.02 left
        // with a 0.033-second frame gives -0.013, which becomes 0.
        if(keyCooldown > 0)
        {
            keyCooldown -= Time.deltaTime;
            if(keyCooldown < 0)
            {
                keyCooldown = 0;
            }
        }
        // Return during the intro jumps the music to the title theme and calls TitleCrash
        // directly, which also sets PRESS_START.
        if(currentState == INTRO_STATE && Input.GetKeyDown(KeyCode.Return) && keyCooldown == 0)
        {
            keyCooldown = COOLDOWN;
            Music.Confirm();
            Music.JumpToTitleTheme();
            TitleCrash();
        }
        else if (currentState == PRESS_START)
        {
            // Only one branch can fire per press: this one requires that no scroll is running, and
            // the next requires that one is.
            if (Input.GetKeyDown(KeyCode.Return) && keyCooldown == 0 && !scrollingHighScores)
            {
                keyCooldown = COOLDOWN;
                Music.Confirm();
                pressStart.DOColor(Color.black, MAXIMUM_SMACK_FLASH);
                llc.DOColor(Color.black, MAXIMUM_SMACK_FLASH);
                version.DOColor(Color.white, MAXIMUM_SMACK_FLASH);
                currentState = TITLE_MENU_STATE;
                // Removing the beat delegate here stops later beats from overriding the fade to
                // black that was just started on pressStart.
                if (subscribedToBeatCallback)
                {
                    Music.ManageBeatCallbackDelegate(Music_onBeatCallback, false);
                    subscribedToBeatCallback = false;
                }
                
            }
            else if (Input.GetKeyDown(KeyCode.Return) && keyCooldown == 0 && scrollingHighScores)
            {
                // Return during a scroll dismisses the table: it resets the idle timer, parks the
                // list and drops the canvas behind the others, instead of leaving press start.
                scoreTimer = scoreCountdown;
                allScores.localPosition = new Vector2(0f, -500f);
                highScoreCanvas.GetComponent<Canvas>().sortingOrder = -3;
                scrollingHighScores = false;
                keyCooldown = COOLDOWN;
                Music.Cancel();
            }
            //highscores are out
            if(scoreTimer > 0 && !scrollingHighScores)
            {
                // The idle timer runs only while no scroll is in progress; when it expires it
                // reloads from scoreCountdown and starts a scroll, so a scoreCountdown of 10 means
                // a scroll after 10 idle seconds.
                scoreTimer -= Time.deltaTime;
                if(scoreTimer <= 0)
                {
                    scoreTimer = scoreCountdown;
                    ScrollHighScoreTable();
                }
            }
            
        }
        //TITLE_MENU_STATE
        else if(currentState == TITLE_MENU_STATE)
        {
            // Runs once per scene: frees unused assets and destroys the team, story and high-score
            // canvases, which no later state uses.
            if (!destroyedPretitles)
            {
                Resources.UnloadUnusedAssets();
                Destroy(teamCanvas.gameObject);
                Destroy(storyCanvas.gameObject);
                Destroy(highScoreCanvas.gameObject);
                destroyedPretitles = true;
            }

            // Grows the window and the gradient over 0.4 seconds. ShowTitleMenuOptions runs only
            // when the window tween completes, so the options and their highlight appear after the
            // growth.
            if (firstVisit)
            {
                
                gradient.enabled = true;
                menuWindow.gameObject.SetActive(true);
                Sequence menuTween = DOTween.Sequence();
                menuTween.Append(menuWindow.rectTransform.DOSizeDelta(new Vector2(240f, 156f), 0.4f))
                    .OnComplete(ShowTitleMenuOptions);

                Sequence gradeTween = DOTween.Sequence();
                gradeTween.Append(gradient.rectTransform.DOSizeDelta(new Vector2(226f, 147f), 0.4f));

                firstVisit = false;
                
            }
             
            


            // Down-arrow order is arcade, versus, tutorial, gallery, options, exit, and exit wraps
            // to arcade; the previous toggle is switched off explicitly each time.
            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                Music.Cursor();
                if (arcade.isOn)
                {
                    arcade.isOn = false;
                    versus.isOn = true;
                    currentPointer = versus.GetComponentInChildren<Image>();
                }
                else if (versus.isOn)
                {
                    versus.isOn = false;
                    tutorial.isOn = true;
                    currentPointer = tutorial.GetComponentInChildren<Image>();
                }
                else if (tutorial.isOn)
                {
                    tutorial.isOn = false;
                    gallery.isOn = true;
                    currentPointer = gallery.GetComponentInChildren<Image>();
                }
                else if (gallery.isOn)
                {
                    gallery.isOn = false;
                    options.isOn = true;
                    currentPointer = options.GetComponentInChildren<Image>();
                }
                else if (options.isOn)
                {
                    options.isOn = false;
                    exit.isOn = true;
                    currentPointer = exit.GetComponentInChildren<Image>();
                }
                else if (exit.isOn)
                {
                    exit.isOn = false;
                    arcade.isOn = true;
                    currentPointer = arcade.GetComponentInChildren<Image>();
                }
            }
            else if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                // Up arrow walks the same ring in reverse, so Up from arcade wraps to exit.
                Music.Cursor();
                if (arcade.isOn)
                {
                    arcade.isOn = false;
                    exit.isOn = true;
                    currentPointer = exit.GetComponentInChildren<Image>();
                }
                else if (versus.isOn)
                {
                    versus.isOn = false;
                    arcade.isOn = true;
                    currentPointer = arcade.GetComponentInChildren<Image>();
                }
                else if (tutorial.isOn)
                {
                    tutorial.isOn = false;
                    versus.isOn = true;
                    currentPointer = versus.GetComponentInChildren<Image>();
                }
                else if (gallery.isOn)
                {
                    gallery.isOn = false;
                    tutorial.isOn = true;
                    currentPointer = tutorial.GetComponentInChildren<Image>();

                }
                else if (options.isOn)
                {
                    options.isOn = false;
                    gallery.isOn = true;
                    currentPointer = gallery.GetComponentInChildren<Image>();
                }
                else if (exit.isOn)
                {
                    exit.isOn = false;
                    options.isOn = true;
                    currentPointer = options.GetComponentInChildren<Image>();
                }

            }
            else if (Input.GetKeyDown(KeyCode.Return) && keyCooldown == 0)
            {
                // Arcade and versus differ only in the GameMode they store before requesting
                // character select; TRANSITION_STATE then leaves Update with no branch to read
                // keys.
                keyCooldown = COOLDOWN;
                if (arcade.isOn)
                {
                    Music.Confirm();
                    GameState.Mode = GameMode.STORY_MODE;
                    currentState = TRANSITION_STATE;
                    GameState.GoToCharacterSelect(null);
                }
                else if (versus.isOn)
                {
                    Music.Confirm();
                    GameState.Mode = GameMode.VERSUS_MODE;
                    currentState = TRANSITION_STATE;
                    GameState.GoToCharacterSelect(null);
                }
                else if (tutorial.isOn)
                {
                    // Tutorial skips character select: it sets story mode, fixes the two fighters
                    // facing each other, and goes straight to battle.
                    currentState = TO_TUTORIAL_STATE;
                    Music.Confirm();
                    GameState.Mode = GameMode.STORY_MODE;
                    GameState.PlayerOne = new Tatsufumi(Fighter.Orientation.FACING_RIGHT);
                    GameState.PlayerTwo = new DTrick(Fighter.Orientation.FACING_LEFT);
                    GameState.GoToBattle(null, true);
                }
                else if (gallery.isOn)
                {
                    Music.Confirm();
                    currentState = TRANSITION_STATE;//stop the spamming
                    GameState.GoToGallery(null);
                }
                else if (options.isOn)
                {
                    Music.Confirm();
                    currentState = OPTIONS_MENU_STATE;
                    ShowOptionsMenuOptions();
                }
                else if (exit.isOn)
                {
                    // Quit stops the music and exits the application.
                    Quit();
                }
                
            }
        
        }
        else if(currentState == CLEAR_DATA_STATE)
        {
            // Only two choices, so Down and Up both simply move the highlight to the other one.
            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                Music.Cursor();
                if (clearNo.isOn)
                {
                    clearYes.isOn = true;
                    currentPointer = clearYes.GetComponentInChildren<Image>();
                }
                else if (clearYes.isOn)
                {
                    clearNo.isOn = true;
                    currentPointer = clearNo.GetComponentInChildren<Image>();
                }
            }
            else if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                Music.Cursor();
                if (clearNo.isOn)
                {
                    clearYes.isOn = true;
                    currentPointer = clearYes.GetComponentInChildren<Image>();
                }
                else if (clearYes.isOn)
                {
                    clearNo.isOn = true;
                    currentPointer = clearNo.GetComponentInChildren<Image>();
                }

            }
            else if (Input.GetKeyDown(KeyCode.Return))
            {
                // Both answers return to the options menu with video highlighted; only Yes calls
                // GameState.ClearPlayerData. This branch does not check keyCooldown.
                if (clearNo.isOn)
                {
                    Music.Cancel();
                    currentState = OPTIONS_MENU_STATE;
                    ShowOptionsMenuOptions();
                }
                else if (clearYes.isOn)
                {
                    Music.Confirm();
                    GameState.ClearPlayerData();
                    currentState = OPTIONS_MENU_STATE;
                    ShowOptionsMenuOptions();
                }
            }
            else if(Input.GetKeyDown(KeyCode.Escape))
            {
                // The clearData highlight must be set after ShowOptionsMenuOptions, because that
                // method highlights video.
                Music.Cancel();
                currentState = OPTIONS_MENU_STATE;
                ShowOptionsMenuOptions();
                clearData.isOn = true;
                currentPointer = clearData.GetComponentInChildren<Image>();
            }
        }
        //OPTIONS_MENU_STATE
        else if(currentState == OPTIONS_MENU_STATE)
        {
            // Down-arrow ring is video, volume, accessibility, credits, clearData, optionsBack;
            // the Up-arrow branch walks it in reverse.
            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                Music.Cursor();
                if (video.isOn)
                {
                    video.isOn = false;
                    volume.isOn = true;
                    currentPointer = volume.GetComponentInChildren<Image>();
                }
                else if (volume.isOn)
                {
                    volume.isOn = false;
                    accessibility.isOn = true;
                    currentPointer = accessibility.GetComponentInChildren<Image>();
                }
                else if (accessibility.isOn)
                {
                    accessibility.isOn = false;
                    credits.isOn = true;
                    currentPointer = credits.GetComponentInChildren<Image>();
                }
                else if (credits.isOn)
                {
                    credits.isOn = false;
                    clearData.isOn = true;
                    currentPointer = clearData.GetComponentInChildren<Image>();
                }
                else if (clearData.isOn)
                {
                    clearData.isOn = false;
                    optionsBack.isOn = true;
                    currentPointer = optionsBack.GetComponentInChildren<Image>();
                }
                else if (optionsBack.isOn)
                {
                    optionsBack.isOn = false;
                    video.isOn = true;
                    currentPointer = video.GetComponentInChildren<Image>();
                }
            }
            else if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                Music.Cursor();
                if (video.isOn)
                {
                    video.isOn = false;
                    optionsBack.isOn = true;
                    currentPointer = optionsBack.GetComponentInChildren<Image>();
                }
                else if (volume.isOn)
                {
                    volume.isOn = false;
                    video.isOn = true;
                    currentPointer = video.GetComponentInChildren<Image>();
                }
                else if (accessibility.isOn)
                {
                    accessibility.isOn = false;
                    volume.isOn = true;
                    currentPointer = volume.GetComponentInChildren<Image>();
                }
                else if (credits.isOn)
                {
                    credits.isOn = false;
                    accessibility.isOn = true;
                    currentPointer = accessibility.GetComponentInChildren<Image>();
                }
                else if (clearData.isOn)
                {
                    clearData.isOn = false;
                    credits.isOn = true;
                    currentPointer = credits.GetComponentInChildren<Image>();
                }
                else if (optionsBack.isOn)
                {
                    optionsBack.isOn = false;
                    clearData.isOn = true;
                    currentPointer = clearData.GetComponentInChildren<Image>();
                }
            }
            else if (Input.GetKeyDown(KeyCode.Return))
            {
                // Each submenu's Show* method chooses its own first highlight, so only the state
                // change and the sound are set here.
                if (video.isOn)
                {
                    Music.Confirm();
                    currentState = VIDEO_OPTIONS_STATE;
                    ShowVideoOptions();
                }
                else if (volume.isOn)
                {
                    Music.Confirm();
                    currentState = VOLUME_MENU_STATE;
                    ShowVolumeMenuOptions();
                }
                else if (accessibility.isOn)
                {
                    Music.Confirm();
                    currentState = ACCESSIBILITY_STATE;
                    ShowAccessibilityOptions();
                }
                else if (credits.isOn)
                {
                    // The credits entry leads to the calibration scene; the transition state stops
                    // the spamming while that scene loads.
                    Music.Confirm();
                    GameState.GoToCalibration(null);
                    currentState = TRANSITION_STATE;
                }
                else if (clearData.isOn)
                {
                    // ShowClearOptions highlights No first, so a single Return right after opening
                    // cancels rather than clears.
                    Music.Confirm();
                    ShowClearOptions();
                    currentState = CLEAR_DATA_STATE;
                }
                else if (optionsBack.isOn)
                {
                    // ShowTitleMenuOptions highlights arcade, so the options highlight is set
                    // after it to land back on the entry the player came from.
                    Music.Cancel();
                    currentState = TITLE_MENU_STATE;
                    ShowTitleMenuOptions();
                    options.isOn = true;
                    currentPointer = options.GetComponentInChildren<Image>();
                }
            }
            else if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape behaves exactly like choosing optionsBack.
                Music.Cancel();
                currentState = TITLE_MENU_STATE;
                ShowTitleMenuOptions();
                options.isOn = true;
                currentPointer = options.GetComponentInChildren<Image>();
            }
        }
        //video options
        else if(currentState == VIDEO_OPTIONS_STATE)
        {
            // Escape leaves with video highlighted in the options menu.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Music.Cancel();
                currentState = OPTIONS_MENU_STATE;
                ShowOptionsMenuOptions();
                video.isOn = true;
                currentPointer = video.GetComponentInChildren<Image>();
            }
            else if (Input.GetKeyDown(KeyCode.Return))
            {
                // Captures the current resolution on every Return, before any change, so a revert
                // restores what was in effect before this press. For example, at 1024x768 choosing
                // 640 stores 1024 and 768, and a revert or timeout brings those back.
                oldX = GameState.ResX;
                oldY = GameState.ResY;
                if (tBack.isOn)
                {
                    Music.Cancel();
                    currentState = OPTIONS_MENU_STATE;
                    ShowOptionsMenuOptions();
                    video.isOn = true;
                    currentPointer = video.GetComponentInChildren<Image>();
                }
                else if (tFullscreen.isOn)
                {
                    Music.Confirm();
                    // Fullscreen flips immediately and opens no confirm dialog or countdown.
                    GameState.Fullscreen = !GameState.Fullscreen;
                }
                else if (t640.isOn)
                {
                    Music.Confirm();
                    // Applies the resolution at once, then opens the confirm dialog with keep
                    // highlighted and the countdown started.
                    GameState.SetResolution(640, 480);
                    resTimer = RES_COUNTDOWN;
                    resolutionConfirm.SetActive(true);
                    keepCurrent.isOn = true;
                    currentPointer = keepCurrent.GetComponentInChildren<Image>();
                    videoOptions.SetActive(false);
                    currentState = CONFIRM_RES_STATE;
                }
                else if (t1024.isOn)
                {
                    Music.Confirm();
                    GameState.SetResolution(1024, 768);
                    resTimer = RES_COUNTDOWN;
                    resolutionConfirm.SetActive(true);
                    keepCurrent.isOn = true;
                    currentPointer = keepCurrent.GetComponentInChildren<Image>();
                    videoOptions.SetActive(false);
                    currentState = CONFIRM_RES_STATE;
                }
                else if (t1280.isOn)
                {
                    Music.Confirm();
                    GameState.SetResolution(1280, 960);
                    resTimer = RES_COUNTDOWN;
                    resolutionConfirm.SetActive(true);
                    keepCurrent.isOn = true;
                    currentPointer = keepCurrent.GetComponentInChildren<Image>();
                    videoOptions.SetActive(false);
                    currentState = CONFIRM_RES_STATE;
                }
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                // Navigation here only turns the next toggle on and does not switch the previous
                // one off.
                Music.Cursor();
                if(tFullscreen.isOn)
                {
                    t640.isOn = true;
                    currentPointer = t640.GetComponentInChildren<Image>();
                }
                else if(t640.isOn)
                {
                    t1024.isOn = true;
                    currentPointer = t1024.GetComponentInChildren<Image>();
                }
                else if(t1024.isOn)
                {
                    t1280.isOn = true;
                    currentPointer = t1280.GetComponentInChildren<Image>();
                }
                else if(t1280.isOn)
                {
                    tBack.isOn = true;
                    currentPointer = tBack.GetComponentInChildren<Image>();
                }
                else if(tBack.isOn)
                {
                    tFullscreen.isOn = true;
                    currentPointer = tFullscreen.GetComponentInChildren<Image>();
                }
            }
            else if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                Music.Cursor();
                if(tFullscreen.isOn)
                {
                    tBack.isOn = true;
                    currentPointer = tBack.GetComponentInChildren<Image>();
                }
                else if(t640.isOn)
                {
                    tFullscreen.isOn = true;
                    currentPointer = tFullscreen.GetComponentInChildren<Image>();
                }
                else if(t1024.isOn)
                {
                    t640.isOn = true;
                    currentPointer = t640.GetComponentInChildren<Image>();
                }
                else if(t1280.isOn)
                {
                    t1024.isOn = true;
                    currentPointer = t1024.GetComponentInChildren<Image>();
                }
                else if(tBack.isOn)
                {
                    t1280.isOn = true;
                    currentPointer = t1280.GetComponentInChildren<Image>();
                }
            }
        }
        else if(currentState == CONFIRM_RES_STATE)
        {
            // The label is written before the decrement, so each frame shows the time left at the
            // start of that frame.
            revertMsg.text = string.Format("WILL REVERT IN {0:F0} SECONDS", resTimer);
            resTimer -= Time.deltaTime;
            if (resTimer <= 0)
            {
                // On timeout the saved resolution is restored and control returns to the video
                // menu with back highlighted.
                GameState.SetResolution(oldX, oldY);
                currentState = VIDEO_OPTIONS_STATE;
                resolutionConfirm.SetActive(false);
                videoOptions.SetActive(true);
                tBack.isOn = true;
                currentPointer = tBack.GetComponentInChildren<Image>();
            }
            // Two choices, so either arrow swaps the highlight; a key is still read on the frame
            // the timeout fires.
            if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.UpArrow))
            {
                Music.Cursor();
                if (keepCurrent.isOn)
                {
                    revertRes.isOn = true;
                    currentPointer = revertRes.GetComponentInChildren<Image>();
                }
                else if (revertRes.isOn)
                {
                    keepCurrent.isOn = true;
                    currentPointer = keepCurrent.GetComponentInChildren<Image>();
                }
            }
            else if (Input.GetKeyDown(KeyCode.Return))
            {
                // Keep leaves the new resolution in place; revert applies oldX and oldY. Both
                // return to the video menu on back.
                if (keepCurrent.isOn)
                {
                    Music.Confirm();
                    currentState = VIDEO_OPTIONS_STATE;
                    resolutionConfirm.SetActive(false);
                    videoOptions.SetActive(true);
                    tBack.isOn = true;
                    currentPointer = tBack.GetComponentInChildren<Image>();
                }
                else if (revertRes.isOn)
                {
                    Music.Cancel();
                    GameState.SetResolution(oldX, oldY);
                    currentState = VIDEO_OPTIONS_STATE;
                    resolutionConfirm.SetActive(false);
                    videoOptions.SetActive(true);
                    tBack.isOn = true;
                    currentPointer = tBack.GetComponentInChildren<Image>();
                }
            }
        }
        //VOLUME OPTIONS
        else if(currentState == VOLUME_MENU_STATE)
        {
            // Navigation only; values change with Left and Right in the branches below.
            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                Music.Cursor();
                if (volSFX.isOn)
                {
                    volVoice.isOn = true;
                    currentPointer = volVoice.GetComponentInChildren<Image>();
                }
                else if (volVoice.isOn)
                {
                    volMusic.isOn = true;
                    currentPointer = volMusic.GetComponentInChildren<Image>();
                }
                else if (volMusic.isOn)
                {
                    volLatency.isOn = true;
                    currentPointer = volLatency.GetComponentInChildren<Image>();
                }
                else if(volLatency.isOn)
                {
                    volBack.isOn = true;
                    currentPointer = volBack.GetComponentInChildren<Image>();
                }
                else if (volBack.isOn)
                {
                    volSFX.isOn = true;
                    currentPointer = volSFX.GetComponentInChildren<Image>();
                }
            }
            else if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                Music.Cursor();
                if (volSFX.isOn)
                {
                    volBack.isOn = true;
                    currentPointer = volBack.GetComponentInChildren<Image>();
                }
                else if (volVoice.isOn)
                {
                    volSFX.isOn = true;
                    currentPointer = volSFX.GetComponentInChildren<Image>();
                }
                else if (volMusic.isOn)
                {
                    volVoice.isOn = true;
                    currentPointer = volVoice.GetComponentInChildren<Image>();
                }
                else if (volLatency.isOn)
                {
                    volMusic.isOn = true;
                    currentPointer = volMusic.GetComponentInChildren<Image>();
                }
                else if (volBack.isOn)
                {
                    volLatency.isOn = true;
                    currentPointer = volLatency.GetComponentInChildren<Image>();
                }
            }
            else if(Input.GetKeyDown(KeyCode.Return))
            {
                // Return acts only on back; the other rows ignore it.
                if(volBack.isOn)
                {
                    Music.Cancel();
                    currentState = OPTIONS_MENU_STATE;
                    ShowOptionsMenuOptions();
                    volume.isOn = true;
                    currentPointer = volume.GetComponentInChildren<Image>();
                }
            }
            else if(Input.GetKeyDown(KeyCode.Escape))
            {
                Music.Cancel();
                currentState = OPTIONS_MENU_STATE;
                ShowOptionsMenuOptions();
                volume.isOn = true;
                currentPointer = volume.GetComponentInChildren<Image>();
            }
            else if(Input.GetKeyDown(KeyCode.LeftArrow))
            {
                // Each press lowers the highlighted volume by 0.1. The greater-than-zero guard
                // stops the cursor sound at the floor. Because float steps may not land exactly on
                // 0, the clamp catches a final step that goes below it, and the F0 label still
                // shows whole numbers, such as "SFX: 3" for 0.2999.
                if(volSFX.isOn && GameState.SFXVolume > 0)
                {
                    Music.Cursor();
                    GameState.SFXVolume -= 0.1f;
                    if(GameState.SFXVolume < 0)
                    {
                        GameState.SFXVolume = 0f;
                    }
                    volSFXLabel.text = string.Format("SFX: {0:F0}", GameState.SFXVolume * 10);
                }
                else if (volVoice.isOn && GameState.VoiceVolume > 0)
                {
                    Music.Cursor();
                    GameState.VoiceVolume -= 0.1f;
                    if (GameState.VoiceVolume < 0)
                    {
                        GameState.VoiceVolume = 0f;
                    }
                    volVoiceLabel.text = string.Format("VOICE: {0:F0}", GameState.VoiceVolume * 10);
                }
                else if (volMusic.isOn && GameState.MusicVolume > 0)
                {
                    Music.Cursor();
                    GameState.MusicVolume -= 0.1f;
                    if (GameState.MusicVolume < 0)
                    {
                        GameState.MusicVolume = 0f;
                    }
                    volMusicLabel.text = string.Format("MUSIC: {0:F0}", GameState.MusicVolume * 10);
                    // Music volume is pushed to Music.UpdateTitleVolume at once, so the title
                    // music changes while the menu is open.
                    Music.UpdateTitleVolume();
                }
                else if (volLatency.isOn && GameState.Latency > GameState.MIN_LATENCY)
                {
                    // Latency moves in steps of 0.05 and is clamped to GameState.MIN_LATENCY; its
                    // label keeps two decimals.
                    Music.Cursor();
                    GameState.Latency -= 0.05f;
                    if(GameState.Latency < GameState.MIN_LATENCY)
                    {
                        GameState.Latency = GameState.MIN_LATENCY;
                    }
                    calAudioLabel.text = string.Format("LATENCY: {0:0.00}", GameState.Latency);
                }
            }
            else if(Input.GetKeyDown(KeyCode.RightArrow))
            {
                // Mirror of the Left branch: steps of 0.1 clamped at 1 for volumes, and 0.05
                // clamped at GameState.MAX_LATENCY for latency.
                if (volSFX.isOn && GameState.SFXVolume < 1f)
                {
                    Music.Cursor();
                    GameState.SFXVolume += 0.1f;
                    if (GameState.SFXVolume > 1f)
                    {
                        GameState.SFXVolume = 1f;
                    }
                    volSFXLabel.text = string.Format("SFX: {0:F0}", GameState.SFXVolume * 10);
                }
                else if (volVoice.isOn && GameState.VoiceVolume < 1f)
                {
                    Music.Cursor();
                    GameState.VoiceVolume += 0.1f;
                    if (GameState.VoiceVolume > 1f)
                    {
                        GameState.VoiceVolume = 1f;
                    }
                    volVoiceLabel.text = string.Format("VOICE: {0:F0}", GameState.VoiceVolume * 10);
                }
                else if (volMusic.isOn && GameState.MusicVolume < 1f)
                {
                    Music.Cursor();
                    GameState.MusicVolume += 0.1f;
                    if (GameState.MusicVolume > 1f)
                    {
                        GameState.MusicVolume = 1f;
                    }
                    volMusicLabel.text = string.Format("MUSIC: {0:F0}", GameState.MusicVolume * 10);
                    Music.UpdateTitleVolume();
                }
                else if (volLatency.isOn && GameState.Latency < GameState.MAX_LATENCY)
                {
                    Music.Cursor();
                    GameState.Latency += 0.05f;
                    if (GameState.Latency > GameState.MAX_LATENCY)
                    {
                        GameState.Latency = GameState.MAX_LATENCY;
                    }
                    calAudioLabel.text = string.Format("LATENCY: {0:0.00}", GameState.Latency);
                }
            }
        }
        else if(currentState == ACCESSIBILITY_STATE)
        {
            if (Input.GetKeyDown(KeyCode.Return))
            {
                if (aAnimation.isOn)
                {
                    Music.Confirm();
                    // Each flag is flipped in GameState and its label rewritten straight away, so
                    // the display matches the stored value.
                    GameState.AnimateShaders = !GameState.AnimateShaders;
                    if (GameState.AnimateShaders)
                    {
                        animationLabel.text = "BACKGROUND ANIMATION:ON";
                    }
                    else
                    {
                        animationLabel.text = "BACKGROUND ANIMATION:OFF";
                    }
                }
                else if (aOpenDyslexic.isOn)
                {
                    Music.Confirm();
                    GameState.OpenDyslexic = !GameState.OpenDyslexic;
                    if (GameState.OpenDyslexic)
                    {
                        dyslexicLabel.text = "OPEN DYSLEXIC:ON";
                    }
                    else
                    {
                        dyslexicLabel.text = "OPEN DYSLEXIC:OFF";
                    }
                }
                else if (aBack.isOn)
                {
                    Music.Cancel();
                    currentState = OPTIONS_MENU_STATE;
                    ShowOptionsMenuOptions();
                    accessibility.isOn = true;
                    currentPointer = accessibility.GetComponentInChildren<Image>();
                }
            }
            else if(Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape acts like back and restores the accessibility highlight in the options
                // menu.
                Music.Cancel();
                currentState = OPTIONS_MENU_STATE;
                ShowOptionsMenuOptions();
                accessibility.isOn = true;
                currentPointer = accessibility.GetComponentInChildren<Image>();
            }
            else if(Input.GetKeyDown(KeyCode.DownArrow))
            {
                // Ring of three entries; the previous toggle is switched off explicitly on each
                // move.
                Music.Cursor();
                if(aAnimation.isOn)
                {
                    aAnimation.isOn = false;
                    aOpenDyslexic.isOn = true;
                    currentPointer = aOpenDyslexic.GetComponentInChildren<Image>();
                }
                else if(aOpenDyslexic.isOn)
                {
                    aOpenDyslexic.isOn = false;
                    aBack.isOn = true;
                    currentPointer = aBack.GetComponentInChildren<Image>();
                }
                else if(aBack.isOn)
                {
                    aBack.isOn = false;
                    aAnimation.isOn = true;
                    currentPointer = aAnimation.GetComponentInChildren<Image>();
                }

            }
            else if(Input.GetKeyDown(KeyCode.UpArrow))
            {
                Music.Cursor();
                if(aAnimation.isOn)
                {
                    aAnimation.isOn = false;
                    aBack.isOn = true;
                    currentPointer = aBack.GetComponentInChildren<Image>();
                }
                else if(aOpenDyslexic.isOn)
                {
                    aOpenDyslexic.isOn = false;
                    aAnimation.isOn = true;
                    currentPointer = aAnimation.GetComponentInChildren<Image>();
                }
                else if(aBack.isOn)
                {
                    aBack.isOn = false;
                    aOpenDyslexic.isOn = true;
                    currentPointer = aOpenDyslexic.GetComponentInChildren<Image>();
                }

            }
        }
        // Spins whichever pointer is current through four sprites, one step every pointerSpinSpeed
        // seconds, so a speed of 0.1 gives a full turn in 0.4 seconds. The timer is not reset when
        // the highlight moves, so a new pointer changes on the next tick.
        if (currentPointer != null)
        {
            pointerSpinTimer -= Time.deltaTime;
            if(pointerSpinTimer <= 0)
            {
                pointerSpin++;
                // Wraps 4 back to 0, which keeps the pointerSprites index within 0 to 3.
                if(pointerSpin>3)
                {
                    pointerSpin = 0;
                }
                currentPointer.sprite = pointerSprites[pointerSpin];
                pointerSpinTimer = pointerSpinSpeed;
            }
        }
	}

    /// <summary>
    /// Called when the window-grow tween finishes and when returning from options; highlights
    /// arcade by default.
    /// </summary>
    void ShowTitleMenuOptions()
    {
        accessibilityOptions.SetActive(false);
        optionsMenuOptions.SetActive(false);
        titleMenuOptions.SetActive(true);
        volumeMenuOptions.SetActive(false);
        clearConfirm.SetActive(false);
        videoOptions.SetActive(false);
        arcade.isOn = true;
        currentPointer = arcade.GetComponentInChildren<Image>();
    }

    /// <summary>
    /// Shared return point from every submenu; highlights video, and callers that want another
    /// entry set it afterwards.
    /// </summary>
    void ShowOptionsMenuOptions()
    {
        clearConfirm.SetActive(false);
        titleMenuOptions.SetActive(false);
        optionsMenuOptions.SetActive(true);
        volumeMenuOptions.SetActive(false);
        videoOptions.SetActive(false);
        accessibilityOptions.SetActive(false);
        video.isOn = true;
        currentPointer = video.GetComponentInChildren<Image>();
    }

    /// <summary>
    /// Opens the volume panel with the SFX row highlighted.
    /// </summary>
    void ShowVolumeMenuOptions()
    {
        accessibilityOptions.SetActive(false);
        clearConfirm.SetActive(false);
        titleMenuOptions.SetActive(false);
        optionsMenuOptions.SetActive(false);
        volumeMenuOptions.SetActive(true);
        videoOptions.SetActive(false);
        volSFX.isOn = true;
        currentPointer = volSFX.GetComponentInChildren<Image>();
    }

    /// <summary>
    /// Opens the video panel with fullscreen highlighted; the resolution confirm panel is left as
    /// it is.
    /// </summary>
    void ShowVideoOptions()
    {
        accessibilityOptions.SetActive(false);
        clearConfirm.SetActive(false);
        titleMenuOptions.SetActive(false);
        optionsMenuOptions.SetActive(false);
        volumeMenuOptions.SetActive(false);
        videoOptions.SetActive(true);
        tFullscreen.isOn = true;
        currentPointer = tFullscreen.GetComponentInChildren<Image>();

    }

    /// <summary>
    /// Opens the clear-data confirmation with No highlighted.
    /// </summary>
    void ShowClearOptions()
    {
        accessibilityOptions.SetActive(false);
        clearConfirm.SetActive(true);
        titleMenuOptions.SetActive(false);
        optionsMenuOptions.SetActive(false);
        volumeMenuOptions.SetActive(false);
        videoOptions.SetActive(false);
        clearNo.isOn = true;
        currentPointer = clearNo.GetComponentInChildren<Image>();
    }

    /// <summary>
    /// Refreshes both accessibility labels from GameState before showing the panel, so they reflect
    /// the current values.
    /// </summary>
    void ShowAccessibilityOptions()
    {
        if(GameState.AnimateShaders)
        {
            animationLabel.text = "BACKGROUND ANIMATION:ON";
        }
        else
        {
            animationLabel.text = "BACKGROUND ANIMATION:OFF";
        }
        if(GameState.OpenDyslexic)
        {
            dyslexicLabel.text = "OPEN DYSLEXIC:ON";
        }
        else
        {
            dyslexicLabel.text = "OPEN DYSLEXIC:OFF";
        }
        accessibilityOptions.SetActive(true);
        clearConfirm.SetActive(false);
        titleMenuOptions.SetActive(false);
        optionsMenuOptions.SetActive(false);
        volumeMenuOptions.SetActive(false);
        videoOptions.SetActive(false);
        aAnimation.isOn = true;
        currentPointer = aAnimation.GetComponentInChildren<Image>();
    }

    /// <summary>
    /// Resets input devices, plays the cancel sound and stops all music before asking Unity to
    /// exit; Application.Quit has no effect in the editor.
    /// </summary>
    public void Quit()
    {
        InputDetect.ResetDevices();
        Music.Cancel();
        Music.StopAllMusic();
        Application.Quit();
    }

    /// <summary>
    /// Fills exactly ten rows from GameState.HighScores. The row whose index equals
    /// GameState.mostRecentHighScore is tinted yellow, and a portrait is picked from the normal or
    /// alternate set by the altCostume flag.
    /// </summary>
    void FillHighScoreTable()
    {
        for(int i = 0; i < 10; i++)
        {
            scoreText[i].text = GameState.HighScores[i].name + " " + GameState.HighScores[i].score.ToString();
            if(GameState.mostRecentHighScore == i)
            {
                scoreText[i].color = Color.yellow;
            }
            else
            {
                scoreText[i].color = Color.white;
            }
            if (GameState.HighScores[i].altCostume)
            {
                scoreSprites[i].sprite = littleAltPortraits[(int)GameState.HighScores[i].fighter];
            }
            else
            {
                scoreSprites[i].sprite = littlePortraits[(int)GameState.HighScores[i].fighter];
            }
        }
    }

    /// <summary>
    /// If the table is still visible, for example while a previous fade-out runs, it only resets
    /// the timer and returns. Otherwise it fades in over 1 second, scrolls from Y -500 to 400 over
    /// 8 seconds, pauses 0.5 seconds and fades out over 2 seconds, 11.5 seconds in all. It holds
    /// scrollingHighScores true throughout, and on completion resets the timer and clears the flag.
    /// </summary>
    void ScrollHighScoreTable()
    {
        if(highScoreCanvas.alpha > 0)
        {
            scoreTimer = scoreCountdown;
            return;
        }
        allScores.localPosition = new Vector2(0f, -500f);
        highScoreCanvas.GetComponent<Canvas>().sortingOrder = 6;
        scrollingHighScores = true;
        Sequence s = DOTween.Sequence();
        s.Append
            (
                highScoreCanvas.DOFade(1f, 1f)
            );
        s.Append
            (
                allScores.DOLocalMoveY(400f, 8f)
            );
        s.AppendInterval(0.5f);
        s.Append
            (
                highScoreCanvas.DOFade(0f, 2f)
            );

        s.OnComplete(() =>
            {
                scoreTimer = scoreCountdown;
                scrollingHighScores = false;
            }
            );
    }
}
