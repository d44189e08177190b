/*
 * Runs the fighter-selection screen for arcade (story) and versus play. Each frame, Update polls
 * keys or per-player input devices and moves a cursor over six fighters laid out as three columns
 * of two. Player one can also step onto a slider that sets difficulty in arcade or beats per turn
 * in versus. OnDoneTalking, subscribed to Music.onDoneTalking, builds the Fighter objects in
 * GameState and advances selectionMode. In arcade that leads to a faded-in prologue paged with
 * Enter, then the battle intro; in versus it leads to player two's pick, then the battle intro.
 * The selection properties and DiffAdjust keep toggles, portraits and names in step with the
 * chosen indices.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class CharacterSelect : MonoBehaviour {
    protected bool altSelect;

    public static int selection; //for keypad input

    [Space]
    [Header("BG Scroll")]
    public Image[] bgImgs;
    private float backgroundOffsetX;
    private float backgroundOffsetY;

    /// <summary>
    /// Units per second that each background image moves right and down in Update. Both axes use
    /// the same value, so the drift is a 45 degree diagonal.
    /// </summary>
    public float BACKGROUND_SCROLL_SPEED;

    /// <summary>
    /// Flipped by the action button (Space in arcade) for each player. They choose between the
    /// normal and alternate portrait arrays and are copied into the fighter's AltCostume when that
    /// fighter is built.
    /// </summary>
    bool altCostumeSelectionOne = false;
    bool altCostumeSelectionTwo = false;

    /// <summary>
    /// Values of selectionMode. In arcade the order is P1_SELECTION, then NOTHING while the confirm
    /// line plays, then FADE_OUT for the prologue, then NOTHING again while the box closes. In
    /// versus the order is P1_SELECTION, then P2_SELECTION. NOTHING also makes Escape do nothing.
    /// </summary>
    private const int P1_SELECTION = 0;
    private const int P2_SELECTION = 1;
    private const int FADE_OUT = 2;
    private const int TO_BATTLE_INTRO = 3;
    private const int NOTHING = 4;

    /// <summary>
    /// Indices for difficultySelection. UpdateMatchPrefs maps each one to a DifficultyModifier, and
    /// Start maps a saved modifier back to an index. Right and left on the slider wrap from 4 to 0
    /// and from 0 to 4.
    /// </summary>
    private const int EASIEST_DIFFICULTY = 0;
    private const int EASY_DIFFICULTY = 1;
    private const int NORMAL_DIFFICULTY = 2;
    private const int HARD_DIFFICULTY = 3;
    private const int HARDEST_DIFFICULTY = 4;

    /// <summary>
    /// Local positions of the spinning pointer under each word of difficultyText, picked by
    /// UpdateMatchPrefs. They line up with that text's layout, so they have to be moved if the text
    /// or its font changes.
    /// </summary>
    private Vector2 easiestPos = new Vector2(-223.0f, -68f);
    private Vector2 easyPos = new Vector2(-121.0f, -68f);
    private Vector2 normalPos = new Vector2(-41f, -68f);
    private Vector2 hardPos = new Vector2(63.0f, -68f);
    private Vector2 hardestPos = new Vector2(142f, -68f);

    /// <summary>
    /// Pointer positions under the 4, 8 and 16 entries of beatsText, used for beatsSelection 0, 1
    /// and 2.
    /// </summary>
    private Vector2 fourPos = new Vector2(-85.0f, -68f);
    private Vector2 eightPos = new Vector2(-22.0f, -68f);
    private Vector2 sixteenPos = new Vector2(41f, -68f);

    private int selectionMode = P1_SELECTION;

    [Space]
    [Header("Debug")]
    public bool debug;
    /// <summary>
    /// Read only when debug is set. Start then forces GameState.Mode and GameState.UnlockedStag
    /// from these two flags in place of the saved values.
    /// </summary>
    public bool storyMode;
    public bool unlockedStag;

    [Space]
    [Header("Toggles")]
    public GameObject unlockMarkStag;

    //Textboxes
    [Header("Text")]
    public TextMeshProUGUI modeTitle;
    public TextMeshProUGUI instructions;
    public TextMeshProUGUI p1NameText;
    public TextMeshProUGUI p2NameText;
    /// <summary>
    /// Only one of difficultyText and beatsText is shown: difficultyText in arcade, beatsText in
    /// versus. UpdateMatchPrefs rewrites both.
    /// </summary>
    public TextMeshProUGUI difficultyText;
    public TextMeshProUGUI beatsText;

    /// <summary>
    /// Its heading is changed to the beats label in versus; in arcade it keeps whatever the scene
    /// sets.
    /// </summary>
    public TextMeshProUGUI difficultyTextTitle;

    /// <summary>
    /// Hidden in arcade mode.
    /// </summary>
    public TextMeshProUGUI altCostumeTip;

    //Difficulty selection
    public UnityEngine.UI.Image pointer;
    /// <summary>
    /// Four frames cycled by Update while the slider is active. The index runs 0 to 3, so the array
    /// needs at least four entries.
    /// </summary>
    public Sprite[] pointerSprites;
    /// <summary>
    /// Seconds each pointer frame stays up. It is also the first countdown, set at the end of
    /// Start.
    /// </summary>
    public float pointerSpinSpeed;
    private float pointerSpinTimer;
    private int pointerSpin;
    /// <summary>
    /// Backing field for DiffAdjust; write it through the property so the toggle and pointer
    /// follow.
    /// </summary>
    bool diffAdjust;

    //Toggles
    public Toggle[] p1Toggles;
    public GameObject p2ToggleObject;
    /// <summary>
    /// Like p1Toggles, smallAltPortraits and every portrait array, this is indexed directly by a
    /// Fighter selection constant, so it needs a slot for every fighter value. p2ToggleObject
    /// parents these toggles and stays hidden until PlayerTwoSelection first shows it.
    /// </summary>
    public Toggle[] p2Toggles;

    //Large Portraits
    [Header("Large Portraits")]
    public Image p1LargePortrait;
    public Image p2LargePortrait;
    /// <summary>
    /// Normal and alternate costume art for each side. A side's alt array is used when that side's
    /// alt flag is set. Player two is also forced into the costume opposite to player one's when
    /// both sit on the same fighter (see PlayerTwoSelection).
    /// </summary>
    public Sprite[] p1Portraits;
    public Sprite[] p1AltPortraits;
    public Sprite[] p2Portraits;
    public Sprite[] p2AltPortraits;

    //Small Portraits
    [Header("Small Portraits")]
    public Toggle[] smallAltPortraits;

    //Prologue
    [Header("Prologue")]
    public CanvasGroup prologueCanvas;
    /// <summary>
    /// The box and the gradient start at zero size in Start. EnablePrologueText grows them to 500
    /// by 168 and 498 by 166, and they shrink back to zero before the battle intro.
    /// </summary>
    public Image prologueBox;
    public Image prologueGradient;
    public TextMeshProUGUI prologueText;
    public TextMeshProUGUI enterPrompt;

    //State variables
    private bool prologueReady = false;
    /// <summary>
    /// Page index into player one's prologue; each Enter increments it, and reaching the page count
    /// closes the prologue. prologueReady only turns true once the box has finished growing, so
    /// Enter cannot page before the text is visible.
    /// </summary>
    private int currentPrologue = 0;

    /// <summary>
    /// Backing fields for the selection properties. They hold Fighter constants, which double as
    /// array indices. Assign through the properties so that the toggles, portraits and names
    /// follow.
    /// </summary>
    private int playerOneSelection = Fighter.TATSU;
    private int playerTwoSelection = Fighter.SERGHEI;
    /// <summary>
    /// Default only; Start overwrites it from the saved DifficultyModifier in arcade.
    /// </summary>
    private int difficultySelection = NORMAL_DIFFICULTY;
    /// <summary>
    /// 0, 1 and 2 stand for 4, 8 and 16 beats per turn. Start overwrites it from
    /// GameState.VersusBeats in versus.
    /// </summary>
    private int beatsSelection = 1;

    /// <summary>
    /// Gates player one's navigation and confirm. Start sets it true so input works at once, and
    /// OnDoneTalking clears it as it moves the screen forward.
    /// </summary>
    private bool doneTalking = false;

    #region player vars
    /// <summary>
    /// Seconds of lockout after each confirm, so one press cannot confirm twice or skip a prologue
    /// page. The same value is used for the opening fade-in.
    /// </summary>
    private const float COOLDOWN = 1f;
    /// <summary>
    /// Counted down by Update and clamped at exactly zero, because every confirm check tests
    /// keyCooldown == 0f.
    /// </summary>
    private float keyCooldown = 0;
    private bool p1Done = false;
    private bool p2Done = false;
    #endregion


    // Use this for initialization
    void Start() {
        // Loaded first so that Mode, UnlockedStag, DifficultyModifier and VersusBeats below hold
        // saved values. mostRecentHighScore is then reset to -1.
        GameState.Load();
        GameState.mostRecentHighScore = -1;

        Music.PlayCharacterSelectMusic();
        // Paired with the removal in OnDestroy, so a destroyed screen is not called back.
        Music.onDoneTalking += OnDoneTalking;

        backgroundOffsetX = Screen.width / 2;
        backgroundOffsetY = Screen.height / 2;

        // Goes through the setter, so player one's toggle, portrait and name are drawn from the
        // first frame.
        PlayerOneSelection = Fighter.TATSU;

        // Player two's side stays hidden until PlayerTwoSelection is first assigned.
        p2ToggleObject.SetActive(false);
        p2LargePortrait.enabled = false;
        p2NameText.enabled = false;

        pointer.enabled = false;

        prologueText.enabled = false;
        enterPrompt.enabled = false;

        // Zero size hides the prologue box until EnablePrologueText tweens it open.
        prologueBox.rectTransform.sizeDelta = new Vector2(0f, 0f);
        prologueGradient.rectTransform.sizeDelta = new Vector2(0f, 0f);

        Fade.FadeIn(COOLDOWN);

        doneTalking = true;

        // Debug overrides of the saved mode and the STAG unlock, for testing the scene on its own.
        if( debug ) {
            if( storyMode ) {
                GameState.Mode = GameMode.STORY_MODE;
            }
            else {
                GameState.Mode = GameMode.VERSUS_MODE;
            }

            if( unlockedStag ) {
                GameState.UnlockedStag = true;
            }
            else {
                GameState.UnlockedStag = false;
            }
        }

        // The lock mark over STAG is shown only while STAG is locked.
        if( GameState.UnlockedStag ) {
            unlockMarkStag.SetActive(false);
        }
        else {
            unlockMarkStag.SetActive(true);
        }


        //Arcade mode = story mode in GameState
        if( GameState.Mode == GameMode.STORY_MODE ) {
            altCostumeTip.enabled = false;
            modeTitle.text = "ARCADE MODE";

            // Maps the saved modifier back to a step. The thresholds sit between the values
            // UpdateMatchPrefs writes (-0.4, -0.2, 0, 0.15, 0.3). For example, 0.15 is below 0.2
            // but at least 0.05, so HARD is chosen; -0.2 is at least -0.25, so EASY is chosen.
            if( GameState.DifficultyModifier >= 0.2f ) {
                difficultySelection = HARDEST_DIFFICULTY;

            }
            else if( GameState.DifficultyModifier >= 0.05f ) {
                difficultySelection = HARD_DIFFICULTY;
            }
            else if( GameState.DifficultyModifier >= -0.05f ) {
                difficultySelection = NORMAL_DIFFICULTY;
            }
            else if( GameState.DifficultyModifier >= -0.25f ) {
                difficultySelection = EASY_DIFFICULTY;
            }
            else {
                difficultySelection = EASIEST_DIFFICULTY;
            }


            //Turn off the beat prefs text
            beatsText.enabled = false;
            // Arcade shows the difficulty row; the versus branch shows the beats row instead.
            difficultyText.enabled = true;

            instructions.text = "Fight through five rounds with the world's elite trashtalkers to beat the game!\n\nUse arrow keys to select a fighter. Press Enter to confirm selection.";
        }
        else {
            modeTitle.text = "VERSUS MODE";

            //imitate the default beats per turn (16)
            if( GameState.VersusBeats == 4 ) {
                // Any saved value other than 4 or 8, such as 16, lands on index 2.
                beatsSelection = 0;
            }
            else if( GameState.VersusBeats == 8 ) {
                beatsSelection = 1;
            }
            else {
                beatsSelection = 2;
            }

            // The same key and device layout as in arcade is described, with a note on sharing one
            // keyboard.
            instructions.text = "Swap using the same keyboard or plug in another one to use as a second controller.\n\nUse arrow keys to select a fighter. Press Enter to confirm selection.";
            difficultyTextTitle.text = "BEATS PER TURN";

            difficultyText.enabled = false;
            beatsText.enabled = true;
        }

        //Pointer's about to spin like a record on drugs
        pointerSpinTimer = pointerSpinSpeed;

        // Writes the mapped value back to GameState, draws the underline and places the pointer,
        // so the screen matches the saved setting from the start.
        UpdateMatchPrefs();
    }

    void OnDestroy() {
        Music.onDoneTalking -= OnDoneTalking;
    }

    // Update is called once per frame
    void Update() {
        // Counts down the confirm lockout and clamps it to exactly zero, because the equality
        // checks below would otherwise miss a small negative remainder.
        if( keyCooldown > 0f ) {
            keyCooldown -= Time.deltaTime;
            if( keyCooldown < 0f ) {
                keyCooldown = 0f;
            }
        }

        // Moves every background tile right and down. A tile past the right edge plus 50 jumps to
        // minus the screen width minus 50, and a tile below minus half the height minus 100 jumps
        // to the height plus 100, giving an endless diagonal scroll. On a 1920-wide screen, for
        // example, x wraps from 1970 to -1970.
        foreach( var item in bgImgs ) {
            item.rectTransform.localPosition = new Vector2(item.rectTransform.localPosition.x + Time.deltaTime * BACKGROUND_SCROLL_SPEED,
                item.rectTransform.localPosition.y - Time.deltaTime * BACKGROUND_SCROLL_SPEED);

            if( item.rectTransform.localPosition.x >= Screen.width + 50 ) {
                item.rectTransform.localPosition = new Vector2(-Screen.width - 50, item.rectTransform.localPosition.y);
            }

            if( item.rectTransform.localPosition.y < -Screen.height / 2 - 100 ) {
                item.rectTransform.localPosition = new Vector2(item.rectTransform.localPosition.x, Screen.height + 100);
            }
        }

        // While the slider is active, the pointer steps through frames 0, 1, 2, 3, 0 and so on,
        // one frame every pointerSpinSpeed seconds.
        if( DiffAdjust ) {
            pointerSpinTimer -= Time.deltaTime;
            if( pointerSpinTimer <= 0f ) {
                pointerSpin++;
                if( pointerSpin > 3 ) {
                    pointerSpin = 0;
                }
                pointer.sprite = pointerSprites[pointerSpin];
                pointerSpinTimer = pointerSpinSpeed;
            }
        }

        //PLAYER 1 LEFT CHARACTER NAVIGATION
        if( selectionMode == P1_SELECTION && !p1Done && doneTalking &&
            ((GameState.Mode == GameMode.STORY_MODE && Input.GetKeyDown(KeyCode.UpArrow))
            || (GameState.Mode == GameMode.VERSUS_MODE && InputDetect.PlayerOne != null && InputDetect.PlayerOne[CharacterSelectInput.P1_LEFT].IsDown)) ) {

            Music.Selection();

            // The Up key in arcade, or P1_LEFT in versus, moves around a three-stop loop per
            // column: first fighter, slider, second fighter. From TATSU, Up reaches the slider, Up
            // again reaches BUNNY, and Up again returns to TATSU. While on the slider,
            // PlayerOneSelection keeps the fighter the slider was entered from.
            switch( PlayerOneSelection ) {
                case Fighter.TATSU:
                    if( !DiffAdjust ) {
                        DiffAdjust = true;
                    }
                    else if( DiffAdjust ) {
                        PlayerOneSelection = Fighter.BUNNY;
                        DiffAdjust = false;
                    }
                    break;

                case Fighter.BUNNY:
                    if( !DiffAdjust ) {
                        PlayerOneSelection = Fighter.TATSU;
                    }
                    else {
                        DiffAdjust = false;
                    }
                    break;

                case Fighter.D_TRICK:
                    if( !DiffAdjust ) {
                        DiffAdjust = true;
                    }
                    else if( DiffAdjust ) {
                        PlayerOneSelection = Fighter.FULANA;
                        DiffAdjust = false;
                    }
                    break;

                case Fighter.FULANA:
                    if( !DiffAdjust ) {
                        PlayerOneSelection = Fighter.D_TRICK;
                    }
                    else {
                        DiffAdjust = false;
                    }
                    break;

                case Fighter.STAG:
                    if( !DiffAdjust ) {
                        DiffAdjust = true;
                    }
                    else if( DiffAdjust ) {
                        PlayerOneSelection = Fighter.SERGHEI;
                        DiffAdjust = false;
                    }
                    break;

                case Fighter.SERGHEI:
                    if( !DiffAdjust ) {
                        PlayerOneSelection = Fighter.STAG;
                    }
                    else {
                        DiffAdjust = false;
                    }
                    break;
            }
        }
        //PLAYER 1 RIGHT CHARACTER NAVIGATION
        else if( selectionMode == P1_SELECTION && !p1Done && doneTalking &&
            ((GameState.Mode == GameMode.STORY_MODE && Input.GetKeyDown(KeyCode.DownArrow))
            || (GameState.Mode == GameMode.VERSUS_MODE && InputDetect.PlayerOne != null && InputDetect.PlayerOne[CharacterSelectInput.P1_RIGHT].IsDown)) ) {

            Music.Selection();

            // Down runs the same loop the other way: TATSU to BUNNY, BUNNY to the slider, slider
            // back to TATSU. Leaving the slider clears DiffAdjust first. Then a second-row fighter
            // (BUNNY, FULANA, SERGHEI) moves to its first-row partner, and a first-row fighter
            // stays where it is.
            if( !DiffAdjust ) {
                switch( PlayerOneSelection ) {
                    case Fighter.TATSU:
                        PlayerOneSelection = Fighter.BUNNY;
                        break;

                    case Fighter.BUNNY:
                        DiffAdjust = true;
                        break;

                    case Fighter.D_TRICK:
                        PlayerOneSelection = Fighter.FULANA;
                        break;

                    case Fighter.FULANA:
                        DiffAdjust = true;
                        break;

                    case Fighter.STAG:
                        PlayerOneSelection = Fighter.SERGHEI;
                        break;

                    case Fighter.SERGHEI:
                        DiffAdjust = true;
                        break;
                }
            }
            else {
                // Cleared before the switch so the setter restores the old fighter's toggle before
                // the selection setter moves on.
                DiffAdjust = false;

                switch( PlayerOneSelection ) {
                    case Fighter.BUNNY:
                        PlayerOneSelection = Fighter.TATSU;
                        DiffAdjust = false;
                        break;

                    case Fighter.FULANA:
                        PlayerOneSelection = Fighter.D_TRICK;
                        DiffAdjust = false;
                        break;

                    case Fighter.SERGHEI:
                        PlayerOneSelection = Fighter.STAG;
                        DiffAdjust = false;
                        break;
                }
            }

        }

        //PLAYER 2 NAVIGATION
        else if( selectionMode == P2_SELECTION && !p2Done ) {
            //UP
            if( (InputDetect.PlayerTwo != null && (InputDetect.PlayerTwo[CharacterSelectInput.P2_LEFT].IsDown || InputDetect.PlayerTwo[CharacterSelectInput.P2_RIGHT].IsDown))
                || (InputDetect.PlayerTwo == null && (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.DownArrow))) ) //player 1 doubles for player 2 if no second controller detected
            {
                Music.Selection();

                // Player two has no slider, so either vertical input just swaps between the two
                // fighters in the column. Because this is an else branch of player one's checks,
                // only one vertical move is handled per frame.
                switch( PlayerTwoSelection ) {
                    case Fighter.TATSU:
                        PlayerTwoSelection = Fighter.BUNNY;
                        break;

                    case Fighter.BUNNY:
                        PlayerTwoSelection = Fighter.TATSU;
                        break;

                    case Fighter.D_TRICK:
                        PlayerTwoSelection = Fighter.FULANA;
                        break;

                    case Fighter.FULANA:
                        PlayerTwoSelection = Fighter.D_TRICK;
                        break;

                    case Fighter.STAG:
                        PlayerTwoSelection = Fighter.SERGHEI;
                        break;

                    case Fighter.SERGHEI:
                        PlayerTwoSelection = Fighter.STAG;
                        break;
                }
            }
        }


        //PLAYER 1 RIGHT CHARACTER NAVIGATION
        if( selectionMode == P1_SELECTION && !p1Done && doneTalking &&
            ((GameState.Mode == GameMode.STORY_MODE && Input.GetKeyDown(KeyCode.RightArrow))
            || (GameState.Mode == GameMode.VERSUS_MODE && InputDetect.PlayerOne != null && InputDetect.PlayerOne[CharacterSelectInput.P1_RIGHT_RIGHT].IsDown)) ) {
            Music.Selection();

            // Right moves player one across the columns TATSU, D_TRICK, STAG and back to TATSU,
            // keeping the row. On the slider it raises the difficulty (arcade) or the beats index
            // (versus) and wraps, for example beats index 2 (16) to 0 (4).
            if( !DiffAdjust ) {

                switch( PlayerOneSelection ) {
                    case Fighter.TATSU:
                        PlayerOneSelection = Fighter.D_TRICK;
                        break;

                    case Fighter.BUNNY:
                        PlayerOneSelection = Fighter.FULANA;
                        break;

                    case Fighter.D_TRICK:
                        PlayerOneSelection = Fighter.STAG;
                        break;

                    case Fighter.FULANA:
                        PlayerOneSelection = Fighter.SERGHEI;
                        break;

                    case Fighter.STAG:
                        PlayerOneSelection = Fighter.TATSU;
                        break;

                    case Fighter.SERGHEI:
                        PlayerOneSelection = Fighter.BUNNY;
                        break;
                }
            }
            else if( DiffAdjust ) {
                if( GameState.Mode == GameMode.STORY_MODE ) {
                    difficultySelection++;
                    if( difficultySelection > HARDEST_DIFFICULTY ) {
                        difficultySelection = EASIEST_DIFFICULTY;
                    }
                }
                else {
                    beatsSelection++;
                    if( beatsSelection > 2 ) {
                        beatsSelection = 0;
                    }
                }

                // Needed after each index change so that GameState, the underline and the pointer
                // follow.
                UpdateMatchPrefs();
            }
        }
        //PLAYER 2 DOWN NAVIGATION
        else if( selectionMode == P2_SELECTION && !p2Done ) {
            // Same column cycle for player two. With no second device, the P2_RIGHT_RIGHT entry is
            // read from player one's input.
            if( (InputDetect.PlayerTwo != null && InputDetect.PlayerTwo[CharacterSelectInput.P2_RIGHT_RIGHT].IsDown) ||
                (InputDetect.PlayerTwo == null && InputDetect.PlayerOne[CharacterSelectInput.P2_RIGHT_RIGHT].IsDown) ) {
                Music.Selection();

                switch( PlayerTwoSelection ) {
                    case Fighter.TATSU:
                        PlayerTwoSelection = Fighter.D_TRICK;
                        break;

                    case Fighter.BUNNY:
                        PlayerTwoSelection = Fighter.FULANA;
                        break;

                    case Fighter.D_TRICK:
                        PlayerTwoSelection = Fighter.STAG;
                        break;

                    case Fighter.FULANA:
                        PlayerTwoSelection = Fighter.SERGHEI;
                        break;

                    case Fighter.STAG:
                        PlayerTwoSelection = Fighter.TATSU;
                        break;

                    case Fighter.SERGHEI:
                        PlayerTwoSelection = Fighter.BUNNY;
                        break;
                }
            }
        }

        //PLAYER 1 RIGHT RIGHT CHARACTER NAVIGATION
        if( selectionMode == P1_SELECTION && !p1Done && doneTalking &&
            ((GameState.Mode == GameMode.STORY_MODE && Input.GetKeyDown(KeyCode.LeftArrow))
            || (GameState.Mode == GameMode.VERSUS_MODE && InputDetect.PlayerOne != null && InputDetect.PlayerOne[CharacterSelectInput.P1_RIGHT_LEFT].IsDown)) ) {
            Music.Selection();

            // Left is the reverse column cycle: TATSU to STAG, STAG to D_TRICK, D_TRICK to TATSU.
            // On the slider it lowers the index, wrapping 0 to 4 for difficulty or 0 to 2 for
            // beats.
            if( !DiffAdjust ) {
                switch( PlayerOneSelection ) {
                    case Fighter.TATSU:
                        PlayerOneSelection = Fighter.STAG;
                        break;

                    case Fighter.BUNNY:
                        PlayerOneSelection = Fighter.SERGHEI;
                        break;

                    case Fighter.D_TRICK:
                        PlayerOneSelection = Fighter.TATSU;
                        break;

                    case Fighter.FULANA:
                        PlayerOneSelection = Fighter.BUNNY;
                        break;

                    case Fighter.STAG:
                        PlayerOneSelection = Fighter.D_TRICK;
                        break;

                    case Fighter.SERGHEI:
                        PlayerOneSelection = Fighter.FULANA;
                        break;
                }
            }
            else if( DiffAdjust ) { 
                if( GameState.Mode == GameMode.STORY_MODE ) {
                    difficultySelection--;
                    if( difficultySelection < EASIEST_DIFFICULTY ) {
                        difficultySelection = HARDEST_DIFFICULTY;
                    }
                }
                else {
                    beatsSelection--;
                    if( beatsSelection < 0 ) {
                        beatsSelection = 2;
                    }
                }

                UpdateMatchPrefs();
            }
        }
        //PLAYER 2 RIGHT NAVIGATION
        else if( selectionMode == P2_SELECTION && !p2Done ) {
            // With no second device, player two's left move falls back to the Left arrow key.
            if( (InputDetect.PlayerTwo != null && InputDetect.PlayerTwo[CharacterSelectInput.P2_RIGHT_LEFT].IsDown) ||
                (InputDetect.PlayerTwo == null && Input.GetKeyDown(KeyCode.LeftArrow)) ) {
                Music.Selection();

                switch( PlayerTwoSelection ) {
                    case Fighter.TATSU:
                        PlayerTwoSelection = Fighter.STAG;
                        break;

                    case Fighter.BUNNY:
                        PlayerTwoSelection = Fighter.SERGHEI;
                        break;

                    case Fighter.D_TRICK:
                        PlayerTwoSelection = Fighter.TATSU;
                        break;

                    case Fighter.FULANA:
                        PlayerTwoSelection = Fighter.BUNNY;
                        break;

                    case Fighter.STAG:
                        PlayerTwoSelection = Fighter.D_TRICK;
                        break;

                    case Fighter.SERGHEI:
                        PlayerTwoSelection = Fighter.FULANA;
                        break;
                }
            }
        }

        //ENTER
        if( doneTalking && keyCooldown == 0f
            && selectionMode == P1_SELECTION && !p1Done && !DiffAdjust
            && ((GameState.Mode == GameMode.STORY_MODE && Input.GetKeyDown(KeyCode.Return))
            || (GameState.Mode == GameMode.VERSUS_MODE && InputDetect.PlayerOne != null && InputDetect.PlayerOne[CharacterSelectInput.CONFIRM].IsDown)) ) {
            // Player one confirms only while off the slider and once the lockout has run out. The
            // lockout starts even when a locked STAG pick is refused.
            keyCooldown = COOLDOWN;

            // A locked STAG is refused with Music.Cancel, and p1Done stays false so player one can
            // keep choosing.
            if( GameState.UnlockedStag || (!GameState.UnlockedStag && PlayerOneSelection != Fighter.STAG) ) {
                p1Done = true;

                if( GameState.Mode == GameMode.STORY_MODE ) {
                    // Arcade stops input with NOTHING, and OnDoneTalking takes over from here.
                    // Versus keeps P1_SELECTION, so the next OnDoneTalking call handles player
                    // one's pick.
                    selectionMode = NOTHING;
                }

                Music.SelectFighter((Fighter.FighterType)PlayerOneSelection);
            }
            else {
                Music.Cancel();
            }
        }
        else if( doneTalking && keyCooldown == 0f
            && selectionMode == P1_SELECTION && !p1Done && DiffAdjust
            && ((GameState.Mode == GameMode.STORY_MODE && Input.GetKeyDown(KeyCode.Return))
            || (GameState.Mode == GameMode.VERSUS_MODE && InputDetect.PlayerOne != null && InputDetect.PlayerOne[CharacterSelectInput.CONFIRM].IsDown)) ) {
            // Enter on the slider only returns to the fighter grid. It starts no lockout and
            // confirms nothing.
            Music.Selection();
            DiffAdjust = false;
        }
        //Player 2 enter
        else if( selectionMode == P2_SELECTION && !p2Done ) {
            //check cooldown
            if( keyCooldown == 0f ) {
                if( (InputDetect.PlayerTwo != null && InputDetect.PlayerTwo[CharacterSelectInput.CONFIRM].IsDown) ||
                    (InputDetect.PlayerTwo == null && InputDetect.PlayerOne[CharacterSelectInput.CONFIRM].IsDown) ) {
                    // Same lockout and STAG rule as player one's confirm. With no second device,
                    // CONFIRM is read from player one's input.
                    keyCooldown = COOLDOWN;
                    if( GameState.UnlockedStag || (!GameState.UnlockedStag && PlayerTwoSelection != Fighter.STAG) ) {
                        p2Done = true;
                        Music.SelectFighter((Fighter.FighterType)PlayerTwoSelection);
                    }
                    else {
                        Music.Cancel();
                    }
                }
            }
        }
        else if( keyCooldown == 0f && selectionMode == FADE_OUT && prologueReady && Input.GetKeyDown(KeyCode.Return) ) {
            // Each Enter press shows the next prologue page, but only once the box is ready and
            // the lockout has passed.
            keyCooldown = COOLDOWN;

            Music.Cursor();
            currentPrologue++;


            // After the last page the text hides, input stops with NOTHING, and both boxes shrink
            // over half a second. For a two-page prologue, currentPrologue goes to 1 and then 2,
            // and 2 is at least the length 2, so the prologue closes. Only the box tween's
            // completion starts the battle intro.
            if( currentPrologue >= prologueStrings[PlayerOneSelection].Length ) {
                prologueText.enabled = false;
                enterPrompt.enabled = false;
                selectionMode = NOTHING;
                prologueBox.rectTransform
                    .DOSizeDelta(new Vector2(0, 0), 0.5f)
                    .OnComplete(() => {
                        GoToBattleIntro();
                    });

                prologueGradient.rectTransform.DOSizeDelta(new Vector2(0, 0), 0.5f);
            }
            else {
                prologueText.text = prologueStrings[PlayerOneSelection][currentPrologue];
            }
        }

        //Updating enterprompt
        if( selectionMode == FADE_OUT && prologueReady && keyCooldown == 0f ) {
            // The Enter prompt hides during each lockout and comes back when keyCooldown reaches
            // zero, which is when a press will count again.
            enterPrompt.enabled = true;
        }
        else if( selectionMode == FADE_OUT && prologueReady && keyCooldown > 0f ) {
            enterPrompt.enabled = false;
        }

        //alt cost player one
        if( selectionMode == P1_SELECTION && !DiffAdjust &&
            ((GameState.Mode == GameMode.STORY_MODE && Input.GetKeyDown(KeyCode.Space))
            || (GameState.Mode == GameMode.VERSUS_MODE && InputDetect.PlayerOne != null && InputDetect.PlayerOne[CharacterSelectInput.ACTION].IsDown)) ) {
            // The action button flips player one's alt flag. It is checked during P1_SELECTION
            // whenever the slider is off, whether or not p1Done is set.
            altCostumeSelectionOne = !altCostumeSelectionOne;
            Music.Cursor();

            // The small alt marker flips only when the fighter's toggle is on, and never for a
            // locked STAG.
            if( p1Toggles[PlayerOneSelection].isOn ) {
                //two buttons no diff!?
                if( GameState.UnlockedStag || (!GameState.UnlockedStag && PlayerOneSelection != Fighter.STAG) ) {
                    smallAltPortraits[PlayerOneSelection].isOn = !smallAltPortraits[PlayerOneSelection].isOn;
                }
            }

            // A locked STAG shows no large portrait, so no sprite is set for it.
            if( GameState.UnlockedStag || (!GameState.UnlockedStag && PlayerOneSelection != Fighter.STAG) ) {
                if( !altCostumeSelectionOne ) {
                    p1LargePortrait.sprite = p1Portraits[PlayerOneSelection];
                }
                else {
                    p1LargePortrait.sprite = p1AltPortraits[PlayerOneSelection];
                }
            }

            // Turning the alt costume on while SERGHEI is selected sets GameState.bFoundAlt;
            // turning it off does not clear it.
            if( altCostumeSelectionOne && PlayerOneSelection == Fighter.SERGHEI ) {
                GameState.bFoundAlt = true;
            }
        }
        else if( selectionMode == P2_SELECTION && !DiffAdjust &&
            ((InputDetect.PlayerTwo != null && InputDetect.PlayerTwo[CharacterSelectInput.ACTION].IsDown)
            || (InputDetect.PlayerTwo == null && Input.GetKeyDown(KeyCode.Space))) ) {
            // Mirrors player one's costume swap for player two, with Space as the fallback when
            // there is no second device. It has no bFoundAlt step.
            altCostumeSelectionTwo = !altCostumeSelectionTwo;
            Music.Cursor();

            if( p2Toggles[PlayerTwoSelection].isOn ) {
                if( GameState.UnlockedStag || (!GameState.UnlockedStag && PlayerTwoSelection != Fighter.STAG) ) {
                    smallAltPortraits[PlayerTwoSelection].isOn = !smallAltPortraits[PlayerTwoSelection].isOn;
                }
            }

            if( GameState.UnlockedStag || (!GameState.UnlockedStag && PlayerTwoSelection != Fighter.STAG) ) {
                if( !altCostumeSelectionTwo ) {
                    p2LargePortrait.sprite = p2Portraits[PlayerTwoSelection];
                }
                else {
                    p2LargePortrait.sprite = p2AltPortraits[PlayerTwoSelection];
                }
            }
        }
        //ARCADE_MODE back to title
        else if( Input.GetKeyDown( KeyCode.Escape ) && selectionMode != NOTHING ) {
            // Escape works from any state except NOTHING. Setting NOTHING first blocks a repeat
            // while the title scene loads, and firstVisit is cleared before GoToTitle.
            selectionMode = NOTHING;
            Music.HaltSelectSound();
            TitleManager.firstVisit = false;
            Music.Cancel();
            GameState.GoToTitle(null, true);
        }
    }

    /// <summary>
    /// The result depends on mode and selectionMode. In arcade before FADE_OUT, it builds player
    /// one facing right and the first opponent facing left, taken from player one's MATCH_ORDER
    /// row. In arcade during FADE_OUT, it fades the prologue in. In versus it builds player one and
    /// opens P2_SELECTION, or builds player two and goes to the battle intro.
    /// </summary>
    public void OnDoneTalking() {
        if( GameState.Mode == GameMode.STORY_MODE && selectionMode != FADE_OUT ) {
            doneTalking = true;

            switch( PlayerOneSelection ) {
                case Fighter.TATSU:
                    GameState.PlayerOne = new Tatsufumi(Fighter.Orientation.FACING_RIGHT);
                    break;

                case Fighter.D_TRICK:
                    GameState.PlayerOne = new DTrick(Fighter.Orientation.FACING_RIGHT);
                    break;

                case Fighter.BUNNY:
                    GameState.PlayerOne = new Bunny(Fighter.Orientation.FACING_RIGHT);
                    break;

                case Fighter.FULANA:
                    GameState.PlayerOne = new Fulana(Fighter.Orientation.FACING_RIGHT);
                    break;

                case Fighter.STAG:
                    GameState.PlayerOne = new Stag(Fighter.Orientation.FACING_RIGHT);
                    break;

                case Fighter.SERGHEI:
                    GameState.PlayerOne = new Serghei(Fighter.Orientation.FACING_RIGHT);
                    break;
            }
            // The alt choice is copied onto the new fighter at creation.
            GameState.PlayerOne.AltCostume = altCostumeSelectionOne;

            // Column 0 of player one's MATCH_ORDER row is the first opponent. The setter also
            // draws that opponent on player two's side.
            PlayerTwoSelection = GameState.MATCH_ORDER[PlayerOneSelection, 0];

            switch( playerTwoSelection ) {
                case Fighter.TATSU:
                    GameState.PlayerTwo = new Tatsufumi(Fighter.Orientation.FACING_LEFT);
                    break;

                case Fighter.D_TRICK:
                    GameState.PlayerTwo = new DTrick(Fighter.Orientation.FACING_LEFT);
                    break;

                case Fighter.BUNNY:
                    GameState.PlayerTwo = new Bunny(Fighter.Orientation.FACING_LEFT);
                    break;

                case Fighter.FULANA:
                    GameState.PlayerTwo = new Fulana(Fighter.Orientation.FACING_LEFT);
                    break;

                case Fighter.STAG:
                    GameState.PlayerTwo = new Stag(Fighter.Orientation.FACING_LEFT);
                    break;

                case Fighter.SERGHEI:
                    GameState.PlayerTwo = new Serghei(Fighter.Orientation.FACING_LEFT);
                    break;
            }
            // doneTalking stays false and the mode becomes FADE_OUT, so the next onDoneTalking
            // call, after the opponent's line, goes to the prologue branch.
            doneTalking = false;
            selectionMode = FADE_OUT;
            Music.SelectFighter((Fighter.FighterType)PlayerTwoSelection);

            // Arcade always starts at the first match.
            GameState.MatchNumber = 1;
        }
        //Story Mode sequence finish
        else if( GameState.Mode == GameMode.STORY_MODE && selectionMode == FADE_OUT ) {
            Music.StopAllMusic();

            // Fades the prologue canvas fully in over two seconds, then opens the text box.
            var prologueSequence = DOTween.Sequence();
            prologueSequence.Append(prologueCanvas.DOFade(1, 2f));

            prologueSequence.OnComplete(EnablePrologueText);
        }
        else if( GameState.Mode == GameMode.VERSUS_MODE && selectionMode == P1_SELECTION ) {
            // Versus, player one confirmed: build player one and hand input over to player two.
            doneTalking = true;
            switch( PlayerOneSelection ) {
                case Fighter.TATSU:
                    GameState.PlayerOne = new Tatsufumi(Fighter.Orientation.FACING_RIGHT);
                    break;

                case Fighter.D_TRICK:
                    GameState.PlayerOne = new DTrick(Fighter.Orientation.FACING_RIGHT);
                    break;

                case Fighter.BUNNY:
                    GameState.PlayerOne = new Bunny(Fighter.Orientation.FACING_RIGHT);
                    break;

                case Fighter.FULANA:
                    GameState.PlayerOne = new Fulana(Fighter.Orientation.FACING_RIGHT);
                    break;

                case Fighter.STAG:
                    GameState.PlayerOne = new Stag(Fighter.Orientation.FACING_RIGHT);
                    break;

                case Fighter.SERGHEI:
                    GameState.PlayerOne = new Serghei(Fighter.Orientation.FACING_RIGHT);
                    break;
            }
            GameState.PlayerOne.AltCostume = altCostumeSelectionOne;

            doneTalking = false;
            // Player two's cursor starts on SERGHEI, or on TATSU when player one took SERGHEI, so
            // the two cursors start apart.
            if( PlayerOneSelection != Fighter.SERGHEI ) {
                PlayerTwoSelection = Fighter.SERGHEI;
            }
            else {
                PlayerTwoSelection = Fighter.TATSU;
            }

            selectionMode = P2_SELECTION;
        }
        else if( GameState.Mode == GameMode.VERSUS_MODE && selectionMode == P2_SELECTION ) {
            // Versus, player two confirmed: build player two facing left and go straight to the
            // battle intro, with no prologue.
            doneTalking = true;
            switch( PlayerTwoSelection ) {
                case Fighter.TATSU:
                    GameState.PlayerTwo = new Tatsufumi(Fighter.Orientation.FACING_LEFT);
                    break;

                case Fighter.D_TRICK:
                    GameState.PlayerTwo = new DTrick(Fighter.Orientation.FACING_LEFT);
                    break;

                case Fighter.BUNNY:
                    GameState.PlayerTwo = new Bunny(Fighter.Orientation.FACING_LEFT);
                    break;

                case Fighter.FULANA:
                    GameState.PlayerTwo = new Fulana(Fighter.Orientation.FACING_LEFT);
                    break;

                case Fighter.STAG:
                    GameState.PlayerTwo = new Stag(Fighter.Orientation.FACING_LEFT);
                    break;

                case Fighter.SERGHEI:
                    GameState.PlayerTwo = new Serghei(Fighter.Orientation.FACING_LEFT);
                    break;
            }

            // The alt flag is read back from the small portrait toggle. That way a costume forced
            // by the PlayerTwoSelection setter in a mirror match is carried into the fighter.
            altCostumeSelectionTwo = smallAltPortraits[playerTwoSelection].isOn;
            GameState.PlayerTwo.AltCostume = altCostumeSelectionTwo;
            GameState.GoToBattleIntro();
        }
    }

    //Prologue transitions
    private void EnablePrologueText() {
        // Grows the box to 500 by 168 over half a second. Only on completion does it show page 0,
        // set prologueReady and load the battle themes. The gradient grows alongside it to 498 by
        // 166.
        prologueBox.rectTransform.DOSizeDelta(new Vector2(500.0f, 168.0f), 0.5f).OnComplete(() => {
            prologueReady = true;
            prologueText.text = prologueStrings[PlayerOneSelection][0];
            prologueText.enabled = true;
            enterPrompt.enabled = true;
            Music.LoadBattleThemes();
        });
        prologueGradient.rectTransform.DOSizeDelta(new Vector2(498.0f, 166.0f), 0.5f);
    }

    //Planned on a second controller, but must be included in KeyDown event
    public int PlayerOneSelection {
        get {
            return playerOneSelection;
        }
        set {
            // While STAG is locked, a STAG value is dropped and the selection, toggles and
            // portrait stay as they were.
            if( GameState.UnlockedStag || (!GameState.UnlockedStag && value != Fighter.STAG) ) //failsafe after fake stag selection
            {
                // Clears the alt marker on the fighter being left, then switches on the new
                // fighter's toggle.
                smallAltPortraits[playerOneSelection].isOn = false;

                playerOneSelection = value;
                p1Toggles[playerOneSelection].isOn = true;

                if( GameState.UnlockedStag || (!GameState.UnlockedStag && PlayerOneSelection != Fighter.STAG) ) {
                    p1LargePortrait.enabled = true;
                    // Picks the normal or alt art from player one's alt flag and writes the name
                    // from FIGHTER_NAME_CAPS, both indexed by the fighter constant.
                    if( !altCostumeSelectionOne ) {
                        p1LargePortrait.sprite = p1Portraits[playerOneSelection];
                    }
                    else {
                        p1LargePortrait.sprite = p1AltPortraits[playerOneSelection];
                    }

                    smallAltPortraits[playerOneSelection].isOn = altCostumeSelectionOne;
                    p1NameText.text = Fighter.FIGHTER_NAME_CAPS[playerOneSelection];
                }
                else if( !GameState.UnlockedStag && PlayerOneSelection == Fighter.STAG ) {
                    p1NameText.text = "???";
                    p1LargePortrait.enabled = false;
                }
            }
        }
    }

    public int PlayerTwoSelection {
        get {
            return playerTwoSelection;
        }
        set {
            // Same STAG guard as player one's setter: while STAG is locked, a STAG value goes to
            // the branch below.
            if( GameState.UnlockedStag || (!GameState.UnlockedStag && value != Fighter.STAG) ) //failsafe after fake stag selection
            {
                //if p1 and p2 selection are hovered over, don't do shit
                if( PlayerOneSelection == playerTwoSelection && !altCostumeSelectionOne ) {
                    smallAltPortraits[playerTwoSelection].isOn = false;
                }
                else if( PlayerOneSelection != playerTwoSelection ) {
                    smallAltPortraits[playerTwoSelection].isOn = false;
                }

                playerTwoSelection = value;

                // In a mirror match the two sides are kept in different costumes: if player one
                // wears the normal costume, player two is forced to alt, and if player one wears
                // alt, player two is forced to normal. Otherwise player two's own flag decides.
                if( playerOneSelection == playerTwoSelection && !altCostumeSelectionOne ) {
                    smallAltPortraits[playerTwoSelection].isOn = true;
                    p2LargePortrait.sprite = p2AltPortraits[playerTwoSelection];
                }
                else if( playerOneSelection == playerTwoSelection && altCostumeSelectionOne ) {
                    smallAltPortraits[playerTwoSelection].isOn = false;
                    p2LargePortrait.sprite = p2Portraits[playerTwoSelection];
                }
                else if( !altCostumeSelectionTwo ) {
                    p2LargePortrait.sprite = p2Portraits[playerTwoSelection];
                    smallAltPortraits[playerTwoSelection].isOn = altCostumeSelectionTwo;
                }
                else {
                    p2LargePortrait.sprite = p2AltPortraits[playerTwoSelection];
                    smallAltPortraits[playerTwoSelection].isOn = altCostumeSelectionTwo;
                }



                // A negative value hides player two's name, portrait and toggle group. Any other
                // value shows them and switches on the new fighter's toggle.
                if( playerTwoSelection > -1 ) {
                    p2LargePortrait.enabled = true;
                    p2NameText.text = Fighter.FIGHTER_NAME_CAPS[playerTwoSelection];
                    p2NameText.enabled = true;
                    p2ToggleObject.SetActive(true);
                    p2Toggles[playerTwoSelection].isOn = true;
                }
                else {
                    p2LargePortrait.enabled = false;
                    p2NameText.enabled = false;
                    p2ToggleObject.SetActive(false);
                }
            }
            //About to do the wild thang and not even load a charsel portrait
            else if( !GameState.UnlockedStag && PlayerTwoSelection == Fighter.STAG ) {
                // Reached while STAG is locked, with a STAG value and a current selection of STAG.
                // It shows the STAG toggle with the name ??? and no large portrait.
                playerTwoSelection = value;
                smallAltPortraits[playerTwoSelection].isOn = false;
                p2ToggleObject.SetActive(true);
                p2Toggles[playerTwoSelection].isOn = true;
                p2NameText.text = "???";
                p2LargePortrait.enabled = false;
            }
        }
    }

    /// <summary>
    /// Called from the prologue box's shrink completion in arcade.
    /// </summary>
    private void GoToBattleIntro() {
        GameState.GoToBattleIntro();
    }

    //press et u change ze difficulty
    private bool DiffAdjust {
        get {
            return diffAdjust;
        }
        set {
            // Keeps the grid and the slider exclusive. Entering the slider turns player one's
            // fighter toggle off and shows the pointer; leaving turns the toggle back on and hides
            // the pointer. Both use the current PlayerOneSelection as the index.
            diffAdjust = value;

            if( diffAdjust ) {
                p1Toggles[PlayerOneSelection].isOn = false;
                pointer.enabled = true;
            }
            else {
                p1Toggles[PlayerOneSelection].isOn = true;
                pointer.enabled = false;
            }
        }
    }

    /// <summary>
    /// Writes the current index into GameState and redraws the row. In arcade, DifficultyModifier
    /// runs from -0.4 to 0.3, the chosen word is underlined and the pointer moves under it. For
    /// example, index 3 gives 0.15 and hardPos.
    /// </summary>
    private void UpdateMatchPrefs() {
        if( GameState.Mode == GameMode.STORY_MODE ) {
            switch( difficultySelection ) {
                case EASIEST_DIFFICULTY:
                    GameState.DifficultyModifier = -0.4f;
                    difficultyText.text = "<u>Novice</u> Easy Normal Hard Master";
                    pointer.rectTransform.localPosition = easiestPos;
                    break;
                case EASY_DIFFICULTY:
                    GameState.DifficultyModifier = -0.2f;
                    difficultyText.text = "Novice <u>Easy</u> Normal Hard Master";
                    pointer.rectTransform.localPosition = easyPos;
                    break;
                case NORMAL_DIFFICULTY:
                    GameState.DifficultyModifier = 0f;
                    difficultyText.text = "Novice Easy <u>Normal</u> Hard Master";
                    pointer.rectTransform.localPosition = normalPos;
                    break;
                case HARD_DIFFICULTY:
                    GameState.DifficultyModifier = 0.15f;
                    difficultyText.text = "Novice Easy Normal <u>Hard</u> Master";
                    pointer.rectTransform.localPosition = hardPos;
                    break;
                case HARDEST_DIFFICULTY:
                    GameState.DifficultyModifier = 0.3f;
                    difficultyText.text = "Novice Easy Normal Hard <u>Master</u>";
                    pointer.rectTransform.localPosition = hardestPos;
                    break;
            }
        }
        else {
            //16 is default, will probs remove 8...
            switch( beatsSelection ) {
                // Indices 0, 1 and 2 become 4, 8 and 16 beats, with the chosen number underlined
                // and enlarged. Any other index leaves everything unchanged.
                case 0:
                    GameState.VersusBeats = 4;
                    beatsText.text = "<u><size=20>4</size></u> 8 16";
                    pointer.rectTransform.localPosition = fourPos;
                    break;
                case 1:
                    GameState.VersusBeats = 8;
                    beatsText.text = "4 <u><size=20>8</size></u> 16";
                    pointer.rectTransform.localPosition = eightPos;
                    break;
                case 2:
                    GameState.VersusBeats = 16;
                    beatsText.text = "4 8 <size=20><u>16</u></size>";
                    pointer.rectTransform.localPosition = sixteenPos;
                    break;
            }
        }
    }

    private void OnApplicationQuit() {
        // Stops every track when the application closes while this screen is open.
        Music.StopAllMusic();
    }

    #region prologues
    /// <summary>
    /// Prologue pages for each fighter, indexed by PlayerOneSelection. The outer array needs an
    /// entry at each fighter constant, and each inner array needs at least one page, because
    /// EnablePrologueText shows page 0.
    /// </summary>
    static string[][] prologueStrings = new string[][]
    {
        //BUNNY
        new string[]
        {
            "Bunny's older brother Wally was renowned as a master trashtalker whose intense and complex flows were universally recognized as dope.",
            "Bunny's life changed forever when B. STAG attacked their village.  Wally took on B. STAG alone but was rendered catatonic by a single brutal diss",
            "Bunny plans to use the Philosopher's Burn on B. STAG to avenge her brother's street cred..."
        },
        //FULANA
        new string[]
        {
            "B. STAG's favorite Pro-Domme, Doña Fulana is widely considered the shadiest bitch in The Autonomous Community of Madrid. Lately, however, she has had to deal sicker and sicker burns to have any kind of sensation at all.",
            "Fulana desires the Philosopher's Burn so that she can plunge the entire world into a hellscape of eternal smacktalk..."
        },
        //SERGHEI
        new string[]
        {
            "Following the 1959 mission that made him the first human to journey into outer space, Serghei Ionescu, strongest man east of the Caucasus and five time winner of the People's Choice Awards (of Bucharest), was selected to become the Soviet Union's first chrononaut.",
            "On the time machine's maiden voyage, Serghei successfully traveled over fifty years into the future! Unfortunately due to a bureaucratic oversight, the time machine was never outfitted for travel back in time.",
            "Trapped in a post-Soviet consumerist nightmare and having long ago given up hope of returning home, Serghei now ekes out a living as the hired muscle of noted capitalist B. STAG..."
        },
        //TATSU
        new string[]
        {
            "Six months after putting a permanent end to The Prince of Dissness's Dozens of Evil, Tatsufumi was warned by his former foe Dietrich of even greater threat: THE PHILOSOPHER'S BURN.",
            "Its power too great for any mere mortal, Tatsufumi seeks to destroy it so that mankind will no longer live in the shadow of its shade..."
        },
        //DTRICK
        new string[]
        {
            "When Tatsufumi declined to take Dietrich's life after besting him in a no-holds-barred slam fight to the death, B. STAG threw his right-hand man off a cliff; his body was never recovered.",
            "Six months after his apparent demise, Dietrich contacted Tatsufumi to warn him of B. STAG's plan to obtain the Philosopher's Burn.",
            "In aiding Tatsufumi in his quest to destroy the Philosopher's Burn, Dietrich hopes to atone for the countless innocents who got told as a result of his actions..."

        },
        //STAG
        new string[]
        {
            "B. STAG is a wealthy Dallas oilman who lives by the words of Milton Friedman and the letters FYGM. He plans to use the Philosopher's Burn to cement his shadowy grip on the world.",
            "Stretch goals include sticking it to the Mexicans and anyone with a net worth of less than $10 million...",
        }
    };
    #endregion

}
