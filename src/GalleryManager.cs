/*
 * Runs a gallery screen in which Update dispatches on galleryState. The states are a two-row
 * fighter grid (SELECTION_STATE), a four-entry menu for the confirmed fighter (CHARACTER_STATE)
 * and an open profile page (PROFILE_STATE). In TRANSITION_STATE no case handles input while a
 * scene change is under way. The CurrentSelection, ViewingProfile and Alt setters redraw the
 * cursor, name, portrait and costume markers, and ViewingProfile also switches the state, so code
 * assigns these properties rather than their fields. The static LoadContent creates each fighter's
 * FMOD voice lines before any are played. The static creditsCurrent and returnToGallery carry the
 * viewed fighter across a trip to the credits, and a spamGuard countdown throttles repeated key
 * presses.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using FMODUnity;
using FMOD.Studio;
using System;

public class GalleryManager : MonoBehaviour
{

    /// <summary>
    /// When true, every fighter counts as unlocked: Start hides its lock icon, and the grid shows
    /// its name and accepts Return.
    /// </summary>
    public bool debug = false;
    #region Character Select Variables
    //fighter selection area
    public TextMeshProUGUI fighterName;
    public Image profilePortrait;

    /// <summary>
    /// One marker per grid slot, indexed like the selection. Only the selected slot's marker is
    /// lit, and only while the alternate costume is on.
    /// </summary>
    public Image[] littleAlts;

    /// <summary>
    /// Both portrait arrays use the selection order 0–5 shown in selectPosition.
    /// </summary>
    public Sprite[] profileSprites;
    public Sprite[] altProfileSprites;

    public Image selectIcon;
    public Image pointer;
    /// <summary>
    /// Update cycles through indices 0 to 3, so this array needs at least four sprites.
    /// </summary>
    public Sprite[] pointerSprites;

    /// <summary>
    /// Indexed like the selection; Start hides the icon of each unlocked fighter.
    /// </summary>
    public Image[] locks;

    /// <summary>
    /// Grid cursor positions by selection index. Indices 0–2 share one row and 3–5 the other, and
    /// Update's arrow handling depends on this layout.
    /// </summary>
    private Vector2[] selectPosition = new Vector2[]
    {
        new Vector2(-72.5f, -37.1f), //bunny
        new Vector2(0f, -37.1f), //fulana
        new Vector2(72.2f, -37.1f), //serghei
        new Vector2(-72.5f, 36.6f), //fumi
        new Vector2(0f, 36.6f), //d trick
        new Vector2(72.2f, 36.6f) //stag
    };

	/// <summary>
	/// Index into pointerPosition. Each value 0–3 picks the matching case in the menu's Return
	/// handling.
	/// </summary>
	private int currentPointerPosition;
    private int currentSelection;

    /// <summary>
    /// Menu pointer positions. Their order (profile, ambience, credits, return) must match cases
    /// 0–3 of the menu switch in Update.
    /// </summary>
    private Vector2[] pointerPosition = new Vector2[]
    {
        new Vector2(-56, 50), //profile
        new Vector2(-56, 19), //play ambience
        new Vector2(-56, -14), //credits
        new Vector2(-56, -43), //return
    };

    /// <summary>
    /// Its Fighter is null until a fighter is confirmed on the grid, which is why Alt checks it
    /// before changing the costume.
    /// </summary>
    public FighterAvatar fighterAvatar;

    [Space()]
    [Header("Profiles")]
    public GameObject bunnyProfile;
    public GameObject fumiProfile;
    public GameObject dietrichProfile;
    public GameObject stagProfile;
    public GameObject fulanaProfile;
    /// <summary>
    /// Non-null only while a profile page is shown. If it is null, PROFILE_STATE falls back to the
    /// menu.
    /// </summary>
    private GameObject currentProfile;

    private bool viewingProfile;
    /// <summary>
    /// Recomputed by the CurrentSelection setter from the save flags; it gates Return on the grid.
    /// </summary>
    private bool unlocked;
    private bool alt;

    /// <summary>
    /// The first branch of the ambience entry clears this flag before playing a line. The flag
    /// becomes true again when the "DoneTalking" marker callback fires, or when the player leaves
    /// the menu.
    /// </summary>
    private bool doneTalking = true;

    public float pointerSpinSpeed;
    /// <summary>
    /// Counts down by frame time, and each time it reaches zero the pointer sprite advances.
    /// </summary>
    private float pointerSpinTimer;
    private int currentPointer;
    #endregion

    #region Serghei Variables
    [Space()]
    [Header("Serghei")]
    public GameObject sergProfile;
    public Image sergWalk;
    public Sprite[] sergWalkSprites;
    /// <summary>
    /// Cycles from 0 to MAX_WALK inclusive, so sergWalkSprites needs six frames.
    /// </summary>
    private int currentWalk = 0;
    private const int MAX_WALK = 5;
    private float walkTimer;
    public float walkSpeed;

    #endregion

    #region Access Functions
    /// <summary>
    /// The setter turns off the old slot's costume marker before moving, because only the selected
    /// slot may show one. It moves the grid cursor and reads that fighter's unlock flag. A locked
    /// fighter gets the name "LOCKED" and no portrait. Example: with alt on, selecting 2 while that
    /// fighter is unlocked shows altProfileSprites[2] and lights littleAlts[2]. Values must be 0–5,
    /// since the setter indexes every per-fighter array with them.
    /// </summary>
    int CurrentSelection
    {
        get
        {
            return this.currentSelection;
        }
        set
        {
            this.littleAlts[currentSelection].enabled = false;

            this.currentSelection = value;
            this.selectIcon.enabled = true;
            this.selectIcon.rectTransform.localPosition = selectPosition[currentSelection];
            switch (this.currentSelection)
            {
                case 0:
                    this.unlocked = GameState.bBunny;
                    break;
                case 1:
                    this.unlocked = GameState.bFulana;
                    break;
                case 2:
                    this.unlocked = GameState.bSerghei;
                    break;
                case 3:
                    this.unlocked = GameState.bFumi;
                    break;
                case 4:
                    this.unlocked = GameState.bDietrich;
                    break;
                case 5:
                    this.unlocked = GameState.bStag;
                    break;
                default:
                    break;
            }
            if (this.unlocked || debug)
            {
                // FIGHTER_NAME_CAPS is read with the same selection index, so its order must match
                // the grid.
                this.fighterName.text = Fighter.FIGHTER_NAME_CAPS[this.currentSelection];
                this.profilePortrait.enabled = true;
                this.profilePortrait.sprite = this.profileSprites[this.currentSelection];

                if (alt)
                {
                    this.profilePortrait.sprite = this.altProfileSprites[currentSelection];
                    littleAlts[currentSelection].enabled = true;
                }
                else
                {
                    this.profilePortrait.sprite = this.profileSprites[currentSelection];
                    littleAlts[currentSelection].enabled = false;
                }

            }
            else
            {
                this.fighterName.text = "LOCKED";
                this.profilePortrait.enabled = false;
                littleAlts[currentSelection].enabled = false;
            }
        }
    }
    /// <summary>
    /// Setting true hides the grid cursor, shows the menu pointer on its first entry and enters the
    /// menu state. Setting false hides the pointer and returns to the grid.
    /// </summary>
    bool ViewingProfile
    {
        get
        {
            return this.viewingProfile;
        }
        set
        {
            this.viewingProfile = value;
            if (this.viewingProfile)
            {
                this.selectIcon.enabled = false;
                this.pointer.enabled = true;
                currentPointerPosition = 0;
                this.pointer.rectTransform.anchoredPosition = pointerPosition[0];
                galleryState = CHARACTER_STATE;
            }
            else
            {
                this.pointer.enabled = false;
                // Reassigning the current value runs the CurrentSelection setter again, which
                // restores the cursor, name and portrait for the grid.
                CurrentSelection = currentSelection;
                galleryState = SELECTION_STATE;
            }
        }
    }

    /// <summary>
    /// Applies the costume choice to the current slot's portrait and marker and, once a fighter
    /// exists, to that fighter. The alt field is also read by later CurrentSelection changes, so
    /// the choice persists across the grid.
    /// </summary>
    bool Alt
    {
        get
        {
            return this.alt;
        }
        set
        {
            this.alt = value;
            if (this.alt)
            {
                this.profilePortrait.sprite = this.altProfileSprites[CurrentSelection];
                littleAlts[CurrentSelection].enabled = true;
                if (fighterAvatar.Fighter != null)
                {
                    fighterAvatar.Fighter.AltCostume = true;
                }
            }
            else
            {
                this.profilePortrait.sprite = this.profileSprites[CurrentSelection];
                littleAlts[CurrentSelection].enabled = false;
                if (fighterAvatar.Fighter != null)
                {
                    fighterAvatar.Fighter.AltCostume = false;
                }
            }
        }
    }
    #endregion

    #region Transition Variables
    /// <summary>
    /// Holds one of the state constants below. Update's switch handles only the character,
    /// selection and profile states.
    /// </summary>
    private int galleryState;

    private const int NON_TRANSITION_STATE = 0;
    /// <summary>
    /// Has no case in Update, and the shared block at its end is skipped in this state, so key
    /// input, the costume toggle and the spamGuard countdown all stop.
    /// </summary>
    private const int TRANSITION_STATE = 1;
    private const int CHARACTER_STATE = 2;
    private const int SELECTION_STATE = 3;
    private const int PROFILE_STATE = 4;
    #endregion

    #region Audio
    static EventInstance[] bunnySelect;
    static EventInstance[] fulanaSelect;
    static EventInstance[] sergheiSelect;
    static EventInstance[] fumiSelect;
    static EventInstance[] dietrichSelect;
    static EventInstance[] stagSelect;

    /// <summary>
    /// Static, so it survives scene reloads. Start selects this slot, and Escape to the title
    /// resets it to 3.
    /// </summary>
    private static int creditsCurrent = 3;
    /// <summary>
    /// Set when leaving for the credits; on return, Start reopens the menu with the pointer on the
    /// credits entry.
    /// </summary>
    public static bool returnToGallery = false;

    private static EventInstance[][] selectEvents;

    private const int DIETRICH_SOUNDS_COUNT = 7;
    private const int SERG_SOUNDS_COUNT = 10;
    /// <summary>
    /// Voice-line count per fighter in selection order. Each count sizes that fighter's array in
    /// LoadContent and wraps its currentSound index.
    /// </summary>
    private static int[] SELECT_SOUNDS = new int[6] { 5, 3, SERG_SOUNDS_COUNT, 4, DIETRICH_SOUNDS_COUNT, 3 };
    private static EventInstance[] sergheiSounds = new EventInstance[SERG_SOUNDS_COUNT];

    /// <summary>
    /// Kept in a static field so the delegate handed to native FMOD code stays referenced and is
    /// not garbage collected.
    /// </summary>
    private static FMOD.Studio.EVENT_CALLBACK selectCallback;

    /// <summary>
    /// Seconds left before confirm/escape input is accepted. The checks require exactly 0, which
    /// the clamp at the end of Update produces.
    /// </summary>
    private float spamGuard = 0;

    /// <summary>
    /// Index of the next line to play for each fighter; it wraps at that fighter's SELECT_SOUNDS
    /// count.
    /// </summary>
    private int[] currentSound = new int[6];
    #endregion

    #region Load Content
    /// <summary>
    /// Must run before any gallery input reaches HaltSelectSounds or playback, since both read
    /// selectEvents. Each instance gets the same marker callback.
    /// </summary>
    public static void LoadContent()
    {
        selectCallback = DoneTalking;

        stagSelect = new EventInstance[SELECT_SOUNDS[5]];
        for(int i = 0; i < SELECT_SOUNDS[5]; i++)
        {
            // The index is appended to the event path, so i = 0 through 2 give three distinct
            // events.
            stagSelect[i] = RuntimeManager.CreateInstance("event:/FighterSelection/Stag/BStag_CharacterSelect" + i.ToString());
            stagSelect[i].setCallback(selectCallback, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
        }

        dietrichSelect = new EventInstance[SELECT_SOUNDS[4]];
        // Slots 0–3 come from numbered events and slots 4–6 from named events, which fills all 7
        // entries set by DIETRICH_SOUNDS_COUNT.
        for(int i = 0; i < 4; i++)
        {
            dietrichSelect[i] = RuntimeManager.CreateInstance("event:/FighterSelection/DietrichSelect/" + i.ToString());
        }
        dietrichSelect[4] = RuntimeManager.CreateInstance("event:/Fighters/Dietrich/Other/Dietrich-YareYare01");
        dietrichSelect[5] = RuntimeManager.CreateInstance("event:/Fighters/Dietrich/Other/Dietrich-G4L2");
        dietrichSelect[6] = RuntimeManager.CreateInstance("event:/Fighters/Dietrich/Other/Dietrich-FFSMichael3");
        foreach(EventInstance e in dietrichSelect)
        {
            e.setCallback(selectCallback, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
        }

        bunnySelect = new EventInstance[SELECT_SOUNDS[0]];
        for (int i = 0; i < SELECT_SOUNDS[0]; i++)
        {
            bunnySelect[i] = RuntimeManager.CreateInstance("event:/FighterSelection/BunnySelect/" + i.ToString());
            bunnySelect[i].setCallback(selectCallback, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
        }

        fumiSelect = new EventInstance[SELECT_SOUNDS[3]];
        for (int i = 0; i < SELECT_SOUNDS[3]; i++)
        {
            fumiSelect[i] = RuntimeManager.CreateInstance("event:/FighterSelection/FumiSelect/" + i.ToString());
            fumiSelect[i].setCallback(selectCallback, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
        }

        fulanaSelect = new EventInstance[SELECT_SOUNDS[1]];
        for (int i = 0; i < SELECT_SOUNDS[1]; i++)
        {
            fulanaSelect[i] = RuntimeManager.CreateInstance("event:/FighterSelection/FulanaSelect/" + i.ToString());
            fulanaSelect[i].setCallback(selectCallback, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
        }

        // Serghei's lines are named individually, so the array is filled by hand.
        sergheiSounds[0] = RuntimeManager.CreateInstance("event:/FighterSelection/SergheiSelect/8");
        sergheiSounds[1] = RuntimeManager.CreateInstance("event:/FighterSelection/SergheiSelect/9");
        sergheiSounds[2] = RuntimeManager.CreateInstance("event:/FighterSelection/SergheiSelect/10");
        sergheiSounds[3] = RuntimeManager.CreateInstance("event:/FighterSelection/SergheiSelect/Serghei-ExtraCookingWPlutonium");
        sergheiSounds[4] = RuntimeManager.CreateInstance("event:/FighterSelection/SergheiSelect/Serghei-ExtraDietrumi1");
        sergheiSounds[5] = RuntimeManager.CreateInstance("event:/FighterSelection/SergheiSelect/Serghei-ExtraDietrumi2");
        sergheiSounds[6] = RuntimeManager.CreateInstance("event:/FighterSelection/SergheiSelect/Serghei - Extra - Burgers with Mr. Reagan");
        sergheiSounds[7] = RuntimeManager.CreateInstance("event:/FighterSelection/SergheiSelect/Serghei-TimeSlippingIntoFuture1");
        sergheiSounds[8] = RuntimeManager.CreateInstance("event:/FighterSelection/SergheiSelect/Serghei - Extra - Soshite toki wa ugoki dasu");
        sergheiSounds[9] = RuntimeManager.CreateInstance("event:/FighterSelection/SergheiSelect/Serghei - Commentary - Peanut Butter and Death");
        foreach(EventInstance e in sergheiSounds)
        {
            e.setCallback(selectCallback, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
        }
        
        // Rows follow the selection order, so selectEvents[currentSelection] gives the current
        // fighter's lines.
        selectEvents = new EventInstance[][]
        {
           bunnySelect, fulanaSelect, sergheiSounds, fumiSelect, dietrichSelect, stagSelect
        };
    }
    #endregion

    #region Done Talking
    /// <summary>
    /// Static because the FMOD callback is static and has no instance to reach. Each manager
    /// subscribes in Start and unsubscribes in OnDestroy so a destroyed one is not left on the
    /// event.
    /// </summary>
    private static event Action<bool> onDoneTalking;

    private void OnDestroy()
    {
        onDoneTalking -= GalleryManager_onDoneTalking;
    }

    /// <summary>
    /// Copies the marker properties out of the native parameter pointer and raises onDoneTalking
    /// only for a marker named "DoneTalking". Exceptions are logged and swallowed, and the callback
    /// returns OK on every path.
    /// </summary>
    private static FMOD.RESULT DoneTalking(FMOD.Studio.EVENT_CALLBACK_TYPE type, IntPtr eventInstance, IntPtr parameters)
    {
        try
        {
            if(type == FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER)
            {
                FMOD.Studio.TIMELINE_MARKER_PROPERTIES timelineMarkerProps = (FMOD.Studio.TIMELINE_MARKER_PROPERTIES)System.Runtime.InteropServices.Marshal.PtrToStructure(parameters, typeof(FMOD.Studio.TIMELINE_MARKER_PROPERTIES));
                if(timelineMarkerProps.name == "DoneTalking")
                {
                    if(onDoneTalking != null)
                    {
                        onDoneTalking(true);
                    }
                }
            }
        }
        catch
        {
            Debug.Log("Error with done talking callback");
        }
        return FMOD.RESULT.OK;
    }

    private void GalleryManager_onDoneTalking(bool done)
    {
        doneTalking = true;
    }
    #endregion
    private void Start()
    {
        // Loads the save state first, because the unlock flags read below and in CurrentSelection
        // come from it.
        GameState.Load();

        onDoneTalking += GalleryManager_onDoneTalking;

		if(GameState.bBunny || debug)
		{
        	this.locks[0].enabled = false;
		}
		if(GameState.bFulana || debug)
		{
        	this.locks[1].enabled = false;
		}
		if(GameState.bSerghei || debug)
		{
        	this.locks[2].enabled = false;
		}
		if(GameState.bFumi || debug)
		{
        	this.locks[3].enabled = false;
		}
		if(GameState.bDietrich || debug)
		{
        	this.locks[4].enabled = false;
		}
		if(GameState.bStag || debug)
		{
        	this.locks[5].enabled = false;
		}

        Music.PlayPause();
        // Primes the walk timer so the first walk frame lasts a full walkSpeed.
        walkTimer = walkSpeed;

        // Selects slot 3 on a normal visit, or the fighter that was being viewed before the
        // credits.
        CurrentSelection = creditsCurrent;
        if(returnToGallery)
        {
            // ViewingProfile puts the pointer on entry 0, and the lines below then move it to the
            // credits entry (2). The fighter stored in GameState.PlayerOne becomes the avatar
            // again, and its costume sets Alt.
            ViewingProfile = true;
            Alt = GameState.PlayerOne.AltCostume;
            this.fighterAvatar.Fighter = GameState.PlayerOne;
            fighterAvatar.Fighter.ChangeAnimation(Fighter.AnimationType.IDLE, Fighter.LoopType.LOOP);
			currentPointerPosition = 2;
            this.pointer.rectTransform.anchoredPosition = pointerPosition[2];
        }
        else
        {
            ViewingProfile = false;
        }

        // Cleared so that a later visit from elsewhere starts on the grid.
        returnToGallery = false;
    }

    #region Select Functions
    /// <summary>
    /// Stops every line of one fighter immediately, so a newly started line never overlaps an older
    /// one.
    /// </summary>
    private void HaltSelectSounds(int currentProfile)
    {
        foreach(var ei in selectEvents[currentProfile])
        {
            ei.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }
    }
    #endregion
    private void Update()
    {
        switch (galleryState)
        {
            case SELECTION_STATE:
            #region SelectionState
                // Escape on the grid stops the voices, freezes input in the transition state,
                // resets the stored slot and clears PlayerOne. It then fades out over 1 s before
                // going to the title.
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    HaltSelectSounds(CurrentSelection);
                    galleryState = TRANSITION_STATE;
                    creditsCurrent = 3;
                    this.spamGuard = 1;
                    GameState.PlayerOne = null;
                    Music.Cancel();
                    TitleManager.firstVisit = false;
                    Fade.FadeOut(1f, true, () =>
                    {
                        GameState.GoToTitle();
                    });
                }
                else if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.UpArrow))
                {
                    Music.Selection();
                    // Up and Down both switch rows in the same column: 0↔3, 1↔4 and 2↔5.
                    switch (currentSelection)
                    {
                        case 0:
                            CurrentSelection = 3;
                            break;
                        case 1:
                            CurrentSelection = 4;
                            break;
                        case 2:
                            CurrentSelection = 5;
                            break;
                        case 3:
                            CurrentSelection = 0;
                            break;
                        case 4:
                            CurrentSelection = 1;
                            break;
                        case 5:
                            CurrentSelection = 2;
                            break;
                    }
                }
                else if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    Music.Selection();
                    // Right wraps within the row: 2→0 and 5→3.
                    switch (currentSelection)
                    {
                        case 0:
                            CurrentSelection = 1;
                            break;
                        case 1:
                            CurrentSelection = 2;
                            break;
                        case 2:
                            CurrentSelection = 0;
                            break;
                        case 3:
                            CurrentSelection = 4;
                            break;
                        case 4:
                            CurrentSelection = 5;
                            break;
                        case 5:
                            CurrentSelection = 3;
                            break;
                    }
                }
                else if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    Music.Selection();
                    // Left wraps within the row: 0→2 and 3→5.
                    switch (currentSelection)
                    {
                        case 0:
                            CurrentSelection = 2;
                            break;
                        case 1:
                            CurrentSelection = 0;
                            break;
                        case 2:
                            CurrentSelection = 1;
                            break;
                        case 3:
                            CurrentSelection = 5;
                            break;
                        case 4:
                            CurrentSelection = 3;
                            break;
                        case 5:
                            CurrentSelection = 4;
                            break;
                    }
                }
                else if (Input.GetKeyDown(KeyCode.Return))
                {
                    // Enters the menu only for an unlocked fighter. It builds that fighter facing
                    // right with the current costume and starts a 0.25 s guard so the menu does
                    // not react straight away.
                    if (this.spamGuard == 0)
                    {
                        if (this.unlocked || debug)
                        {
                            Music.Confirm();
                            ViewingProfile = true;
                            switch (currentSelection)
                            {
                                case 0:
                                    this.fighterAvatar.Fighter = new Bunny(Fighter.Orientation.FACING_RIGHT);
                                    break;
                                case 1:
                                    this.fighterAvatar.Fighter = new Fulana(Fighter.Orientation.FACING_RIGHT);
                                    break;
                                case 2:
                                    this.fighterAvatar.Fighter = new Serghei(Fighter.Orientation.FACING_RIGHT);
                                    break;
                                case 3:
                                    this.fighterAvatar.Fighter = new Tatsufumi(Fighter.Orientation.FACING_RIGHT);
                                    break;
                                case 4:
                                    this.fighterAvatar.Fighter = new DTrick(Fighter.Orientation.FACING_RIGHT);
                                    break;
                                case 5:
                                    this.fighterAvatar.Fighter = new Stag(Fighter.Orientation.FACING_RIGHT);
                                    break;
                            }
                            this.fighterAvatar.Fighter.AltCostume = Alt;
                            spamGuard = 0.25f;
                        }
                    }
                }
                break;
            #endregion
            case CHARACTER_STATE:
            #region HomeState
                //Serghei Gets Funky
                this.pointerSpinTimer -= Time.deltaTime;
                if (this.pointerSpinTimer <= 0)
                {
                    this.currentPointer += 1;
                    if (this.currentPointer > 3)
                    {
                        this.currentPointer = 0;
                    }
                    this.pointer.sprite = pointerSprites[currentPointer];
                    this.pointerSpinTimer = pointerSpinSpeed;
                }
                // Returns to the grid, stops this fighter's voice lines and hides the avatar
                // sprite, which fighterSprites indexes by selection.
                if (Input.GetKeyDown(KeyCode.Escape) && this.spamGuard == 0)
                {
                    HaltSelectSounds(CurrentSelection);
                    this.doneTalking = true;
                    Music.Cancel();
                    ViewingProfile = false;
                    this.fighterAvatar.fighterSprites[currentSelection].enabled = false;
                }
                else if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                    Music.Cursor();
                    // Down wraps from 3 to 0 and Up from 0 to 3; the pointer moves to the stored
                    // position.
                    this.currentPointerPosition += 1;
                    if (this.currentPointerPosition > 3)
                    {
                        this.currentPointerPosition = 0;
                    }
                    this.pointer.rectTransform.anchoredPosition = pointerPosition[this.currentPointerPosition];
                }
                else if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    Music.Cursor();
                    this.currentPointerPosition -= 1;
                    if (this.currentPointerPosition < 0)
                    {
                        this.currentPointerPosition = 3;
                    }
                    this.pointer.rectTransform.anchoredPosition = pointerPosition[this.currentPointerPosition];
                }
                else if (Input.GetKeyDown(KeyCode.Return))
                {
                    if (this.spamGuard == 0)
                    {
                        // Acts on the entry under the pointer, then starts a 0.5 s guard for every
                        // entry.
                        switch (this.currentPointerPosition)
                        {
                            //Profile
                            case 0:
                                Music.Confirm();
                                switch (this.currentSelection)
                                {
                                    case 0:
                                        this.currentProfile = this.bunnyProfile;
                                        break;
                                    case 1:
                                        this.currentProfile = this.fulanaProfile;
                                        break;
                                    case 2:
                                        this.currentProfile = this.sergProfile;
                                        break;
                                    case 3:
                                        this.currentProfile = this.fumiProfile;
                                        break;
                                    case 4:
                                        this.currentProfile = this.dietrichProfile;
                                        break;
                                    case 5:
                                        this.currentProfile = this.stagProfile;
                                        break;
                                }
                                // Opens the selected fighter's profile page; PROFILE_STATE closes
                                // it again on Return or Escape.
                                currentProfile.SetActive(true);
                                galleryState = PROFILE_STATE;
                                break;
                            //Play Ambience
                            case 1:
                                // Both branches stop the current lines and play the next one; only
                                // the first clears doneTalking.
                                if (doneTalking)
                                {
                                    doneTalking = false;

                                    HaltSelectSounds(CurrentSelection);

                                    selectEvents[currentSelection][currentSound[CurrentSelection]].setVolume(GameState.VoiceVolume);
                                    selectEvents[currentSelection][currentSound[CurrentSelection]].start();
                                    if (currentSelection == 4 && currentSound[CurrentSelection] == 6)
                                        GameState.bFFSMichael = true;
                                    currentSound[CurrentSelection]++;
                                    if(currentSound[CurrentSelection] >= SELECT_SOUNDS[currentSelection])
                                    {
                                        currentSound[CurrentSelection] = 0;
                                    }
                                }
                                else
                                {
                                    HaltSelectSounds(CurrentSelection);

                                    selectEvents[currentSelection][currentSound[CurrentSelection]].setVolume(GameState.VoiceVolume);
                                    selectEvents[currentSelection][currentSound[CurrentSelection]].start();
                                    if (currentSelection == 4 && currentSound[CurrentSelection] == 6)
                                        GameState.bFFSMichael = true;
                                    currentSound[CurrentSelection]++;
                                    if (currentSound[CurrentSelection] >= SELECT_SOUNDS[currentSelection])
                                    {
                                        currentSound[CurrentSelection] = 0;
                                    }
                                }
                                break;
                            //Credits
                            case 2:
                                Music.Confirm();
                                // Saves the slot and the fighter so that Start can rebuild the
                                // menu after the credits, and enters the transition state to
                                // freeze input during the scene change.
                                returnToGallery = true;
                                creditsCurrent = this.CurrentSelection;
                                GameState.PlayerOne = this.fighterAvatar.Fighter;
                                galleryState = TRANSITION_STATE;
                                GameState.GoToCredits();
                                break;
                            //Return
                            case 3:
                                HaltSelectSounds(CurrentSelection);

                                // Same steps as Escape in the menu: silence the voices, reset the
                                // talking flag, return to the grid and hide the avatar sprite.
                                this.doneTalking = true;
                                Music.Cancel();
                                ViewingProfile = false;
                                this.fighterAvatar.fighterSprites[currentSelection].enabled = false;
                                break;
                        }
                        this.spamGuard = 0.5f;
                    }
                }
                break;
            #endregion
            case PROFILE_STATE:
            #region ViewState
                if (currentProfile != null)
                {
                    if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Escape))
                    {
                        if (this.spamGuard == 0)
                        {
                            Music.Cancel();
                            currentProfile.SetActive(false);
                            currentProfile = null;
                            // A one-second guard after closing the page keeps the menu from acting
                            // on the next presses.
                            this.spamGuard = 1f;
                            galleryState = CHARACTER_STATE;
                        }
                    }
                    //Serghei Stuff
                    if (CurrentSelection == 2)
                    {
                        walkTimer -= Time.deltaTime;

                        if (walkTimer <= 0)
                        {
                            currentWalk += 1;
                            if (currentWalk > MAX_WALK)
                            {
                                currentWalk = 0;
                            }
                            sergWalk.sprite = sergWalkSprites[currentWalk];
                            walkTimer = walkSpeed;
                        }
                    }
                }
                else
                {
                    // With no page open, the state falls back to the menu.
                    galleryState = CHARACTER_STATE;
                }
                #endregion
                break;
        }

        // Outside transitions, spamGuard counts down and clamps at exactly 0 so the "== 0" checks
        // can pass. Space then flips the costume in every interactive state and starts a 0.5 s
        // guard.
        if (galleryState != TRANSITION_STATE)
        {

            if (this.spamGuard > 0)
            {
                this.spamGuard -= Time.deltaTime;
                if (this.spamGuard < 0)
                {
                    this.spamGuard = 0;
                }
            }

            if (Input.GetKeyDown(KeyCode.Space))
            {
                Music.Cursor();
                Alt = !Alt;
                this.spamGuard = 0.5f;
            }
        }
    }
}
