/*
 * Runs the pre-fight versus screen. Awake loads the saved game state and hides the textboxes.
 * Start resolves both fighters from GameState, or from the Debug fields when debug is set or a
 * player is missing, picks their portraits and loads only the FMOD banks those two fighters use.
 * Each frame, Update slides the two portraits toward each other and scrolls the speedlines. When
 * the right portrait lands, both textboxes open and their tween callbacks fill the bios and set
 * ready. Escape can return to the title, and Enter or the timeout countdown moves on to the
 * battle; skip and spamGuard make these exits fire once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

/// <summary>
/// The portrait arrays, the bio table and Fighter.FIGHTER_NAME are all indexed by
/// (int)Fighter.FighterType, so each must list fighters in enum order with an entry for every type.
/// </summary>
public class BattleIntro : MonoBehaviour {


    [Space]
    [Header("Debug")]
    public bool debug;
    public Fighter.FighterType p1Type;
    public bool p1Alt;
    public Fighter.FighterType p2Type;
    public bool p2Alt;

    
    /// <summary>
    /// Seconds before Escape or Enter are accepted again. A handled key press sets it to 3, and
    /// Update counts it down and clamps it to exactly 0, because the key checks compare it with ==
    /// 0.
    /// </summary>
    float spamGuard;

    /// <summary>
    /// Set by the first Escape or Enter that is acted on, so no later key press starts a second
    /// scene change.
    /// </summary>
    bool skip;

    [Header("Portraits")]
    public float PORTRAIT_MOVE_SPEED;

    public Image p1Portrait;
    public Image p2Portrait;

    /// <summary>
    /// Sprites picked by (int)FighterType; the Alt arrays are used when the fighter's AltCostume is
    /// set.
    /// </summary>
    public Sprite[] p1Portraits;
    public Sprite[] p1AltPortraits;
    public Sprite[] p2Portraits;
    public Sprite[] p2AltPortraits;

    /// <summary>
    /// Current positions of the two portraits; Update changes them and writes them back to the
    /// RectTransforms every frame.
    /// </summary>
    Vector2 leftPortraitPosition;
    Vector2 rightPortraitPosition;

    const int MARGIN_X = 45;
    const int MARGIN_Y = 45;

    /// <summary>
    /// Hidden in Awake and shown only when the right portrait reaches its stop, then tweened to
    /// 500x168.
    /// </summary>
    public Image textboxRight;
    public Image textboxLeft;

    public Image gradient1;
    public Image gradient2;

    [Space]
    [Header("Bios")]
    public Canvas parentCanvas;
    public TextMeshProUGUI p1Bio;
    public TextMeshProUGUI p2Bio;

    /// <summary>
    /// Six bios in enum order, indexed by (int)FighterType; ShowBioTextLeft and ShowBioTextRight
    /// put the fighter's name above each one.
    /// </summary>
    public static string[] bio = { "Age: 15\nLikes: Bunnies\nDislikes: S-stupid Fumi-kun, it's\nnot like I like you or anything...\n\nStyle: Low DEF, POWER rises quickly",

                "Blood Type: Ñ\nLikes: Having a relaxing cup of\ncafe con leche in Plaza Mayor\nDislikes: Garden gnomes\n\nStyle: Invigorated by humiliation",

                "Likes: Working together\nDislikes: Denatured alcohol\nSide Hustle: Wedding Planner\n\nStyle: High DEF, very weak ATK on diss, high ATK on retort",

                "Age: 16\nBlood Type: B\nLikes: Smoking in school uniform\nDislikes: Actually going to school\n\nStyle: Balanced ATK & DEF",

                "Age: 19 (32 in anime years)\nMarital Status: Eligible bachelor\nmillion dollar boat\nEyebrows: On fleek\n\nStyle: High ATK, Low DEF",

                "Weight: A lot\nLikes: Rasslin'\nDislikes: Stairs\n\nStyle: High ATK & DEF but must be precise"};

    /// <summary>
    /// Used for player two in place of the bio table only in story mode when both players are
    /// DTRICK.
    /// </summary>
    public static string storyP2DietrichBio = "An apparition of B. STAG's right hand man given form by THE PHILOSOPHER'S BURN? Or an illusion caused by the weight of guilt and regret? Can you really trash talk your past?";

    [Space]
    [Header("Scrolling Speedlines")]
    public Image p1Speed1;
    public Image p1Speed2;
    public Image p2Speed1;
    public Image p2Speed2;
    public float speedlineMoveSpeed;
    
    /// <summary>
    /// Two offsets kept 640 apart, so the pair of speedline images tiles a 1280-wide loop; each
    /// wraps from 640 back to -640.
    /// </summary>
    float speedLinesOffset = 0;
    float speedLinesOffset2 = -640;

    /// <summary>
    /// Holds the VERSUS pop-up created on the frame the right portrait lands.
    /// </summary>
    TextPop versusTextPop;

    /// <summary>
    /// Runs before Start, so GameState.Load has filled PlayerOne, PlayerTwo and MatchNumber before
    /// Start reads them.
    /// </summary>
    private void Awake()
    {
        GameState.Load();

        Music.PlayPause();

        textboxLeft.gameObject.SetActive(false);
        textboxRight.gameObject.SetActive(false);

        // Asks Unity to release assets that nothing references any more, before this screen picks
        // its sprites and banks.
        Resources.UnloadUnusedAssets();

    }

    // Use this for initialization
    void Start () {

        // Player one comes from GameState unless it is null or debug is on. Either way p1Type ends
        // up holding the fighter's type, which the bank checks and the bios read later.
        if (GameState.PlayerOne != null && !debug)
        {
            if (!GameState.PlayerOne.AltCostume)
            {
                p1Portrait.sprite = p1Portraits[(int)(GameState.PlayerOne.Type)];
            }
            else
            {
                p1Portrait.sprite = p1AltPortraits[(int)(GameState.PlayerOne.Type)];
            }
            p1Type = GameState.PlayerOne.Type;
            // From the second match on, the existing fighter is shut down and a fresh one of the
            // same type is built facing right, so player one starts each match with a new
            // instance.
            if (GameState.MatchNumber > 1)
            {
                
                // Read before ShutDown and the rebuild, so the costume choice carries over to the
                // new instance.
                bool altCostume = GameState.PlayerOne.AltCostume;
                GameState.PlayerOne.ShutDown();
                switch (p1Type)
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
                GameState.PlayerOne.AltCostume = altCostume;
            }
        }
        else
        {
            if (!p1Alt)
            {
                p1Portrait.sprite = p1Portraits[(int)p1Type];
            }
            else
            {
                p1Portrait.sprite = p1AltPortraits[(int)p1Type];
            }
            switch (p1Type)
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
            GameState.PlayerOne.AltCostume = p1Alt;
        }

        // Player two is taken from GameState as it is; the shown code never rebuilds it between
        // matches the way it rebuilds player one.
        if (GameState.PlayerTwo != null && !debug)
        {
            if (!GameState.PlayerTwo.AltCostume)
            {
                p2Portrait.sprite = p2Portraits[(int)(GameState.PlayerTwo.Type)];
            }
            else
            {
                p2Portrait.sprite = p2AltPortraits[(int)(GameState.PlayerTwo.Type)];
            }
            p2Type = GameState.PlayerTwo.Type;
        }
        else
        {
            
            if (!p2Alt)
            {
                p2Portrait.sprite = p2Portraits[(int)p2Type];
            }
            else
            {
                p2Portrait.sprite = p2AltPortraits[(int)p2Type];
            }
            // Player two is built facing left, toward player one; the switch has no default, so a
            // type not listed leaves PlayerTwo null and the AltCostume line below throws.
            switch (p2Type)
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
            GameState.PlayerTwo.AltCostume = p2Alt;
        }

        // FMOD character banks
        if (p1Type == Fighter.FighterType.TATSUFUMI || p2Type == Fighter.FighterType.TATSUFUMI)
        {
            // Each bank is loaded when either player uses that fighter and unloaded otherwise, and
            // the fighter class's static loadedBank flag is set to match. For example, TATSUFUMI
            // vs BUNNY loads those two banks and unloads the other four.
            fumiBank.Load();
            Tatsufumi.loadedBank = true;
        }
        else
        {
            fumiBank.Unload();
            Tatsufumi.loadedBank = false;
        }

        if (p1Type == Fighter.FighterType.BUNNY || p2Type == Fighter.FighterType.BUNNY)
        {
            bunnyBank.Load();
            Bunny.loadedBank = true;
        }
        else
        {
            bunnyBank.Unload();
            Bunny.loadedBank = false;
        }

        if (p1Type == Fighter.FighterType.DTRICK || p2Type == Fighter.FighterType.DTRICK)
        {
            dietrichBank.Load();
            DTrick.loadedBank = true;
        }
        else
        {
            dietrichBank.Unload();
            DTrick.loadedBank = false;

        }

        if (p1Type == Fighter.FighterType.FULANA || p2Type == Fighter.FighterType.FULANA)
        {
            fulanaBank.Load();
            Fulana.loadedBank = true;
        }
        else
        {
            fulanaBank.Unload();
            Fulana.loadedBank = false;

        }

        if (p1Type == Fighter.FighterType.SERGHEI || p2Type == Fighter.FighterType.SERGHEI)
        {
            sergheiBank.Load();
            Serghei.loadedBank = true;
        }
        else
        {
            sergheiBank.Unload();
            Serghei.loadedBank = false;

        }

        if (p1Type == Fighter.FighterType.STAG || p2Type == Fighter.FighterType.STAG)
        {
            stagBank.Load();
            Stag.loadedBank = true;
        }
        else
        {
            stagBank.Unload();
            Stag.loadedBank = false;

        }

        // portraits
        leftPortraitPosition = new Vector2(1/2f * 960 + 1/4f * 640, 287);
        // The left portrait starts at x = 480 + 160 = 640, y 287 and slides left to 46. The right
        // one starts at x = -150 - 0.4 * PORTRAIT_MOVE_SPEED, y 45 and slides right to 445. At a
        // speed of 1000 the right one starts at -550 and travels 995 units (about 1 s), while the
        // left travels 594 units (about 0.6 s).
        rightPortraitPosition = new Vector2(-150 - PORTRAIT_MOVE_SPEED * 0.4f, 45);

        p1Portrait.rectTransform.localPosition = leftPortraitPosition;
        p2Portrait.rectTransform.localPosition = rightPortraitPosition;

    }

    /// <summary>
    /// Set once the left bio text has been written; Enter is ignored until then.
    /// </summary>
    bool ready;
    // Update is called once per frame
    void Update () {
        // Each frame handles the exit keys, the auto-advance timer, speedline scrolling and the
        // portrait slide, in that order. Portrait and speedline positions are rewritten every
        // frame, even after the portraits stop.
        if (spamGuard > 0)
        {
            spamGuard -= Time.deltaTime;
            if (spamGuard < 0)
            {
                spamGuard = 0;
            }
        }

        if (!skip)
        {
            if (Input.GetKeyDown(KeyCode.Escape) && spamGuard == 0)
            {
                // Escape works only in versus mode or on the first match, so in a later story
                // match this key does nothing here.
                if (GameState.Mode == GameMode.VERSUS_MODE || GameState.MatchNumber == 1)
                {
                    skip = true;
                    spamGuard = 3;
                    Music.StopAllMusic();
                    Music.Cancel();
                    TitleManager.firstVisit = false;
                    GameState.GoToTitle(null, true);
                }
            }
            else if (Input.GetKeyDown(KeyCode.Return) && ready && timeout < 14 && spamGuard == 0 && timeout > 1)
            {
                // Enter needs ready and a timeout strictly between 1 and 14. With a timeout of 15,
                // Enter is ignored for the first second and again in the last second before the
                // automatic start.
                skip = true;
                spamGuard = 3;
                Music.Confirm();
                GameState.GoToBattle(null, false);
            }
        }


        // When timeout reaches 0 it is pushed to 100000, so this branch fires only once; outside
        // debug, the battle then starts on its own.
        if (timeout > 0)
        {
            timeout -= Time.deltaTime;
        }
        if (timeout <= 0)
        {

            timeout = 100000;
            if (!debug)
            {
                GameState.GoToBattle(null, false);
            }
        }
        speedLinesOffset += Time.deltaTime * speedlineMoveSpeed;
        speedLinesOffset2 += Time.deltaTime * speedlineMoveSpeed;
        // Wraps by a full 1280, so the two images stay 640 apart: an offset that reaches 650
        // becomes -630.
        if (speedLinesOffset >= 640)
        {
            speedLinesOffset -= 1280;
        }
        if (speedLinesOffset2 >= 640)
        {
            speedLinesOffset2 -= 1280;
        }

        p1Speed1.rectTransform.localPosition = new Vector2(speedLinesOffset, 240);
        p1Speed2.rectTransform.localPosition = new Vector2(speedLinesOffset2, 240);

        // Player two's lines use the negated offsets, so they scroll the opposite way on the lower
        // row.
        p2Speed1.rectTransform.localPosition = new Vector2(-speedLinesOffset, 0);
        p2Speed2.rectTransform.localPosition = new Vector2(-speedLinesOffset2, 0);

        // The left portrait moves until x reaches 46. The clamp stops further movement, so the
        // crash sound plays only once, on the frame it lands.
        if (leftPortraitPosition.x > 46)
        {
            leftPortraitPosition.x -= Time.deltaTime * PORTRAIT_MOVE_SPEED;

            if (leftPortraitPosition.x <= 46)
            {
                Music.Crash();
                leftPortraitPosition.x = 46;

            }
        }
        p1Portrait.rectTransform.localPosition = leftPortraitPosition;

        if (rightPortraitPosition.x < 445)
        {
            rightPortraitPosition.x += Time.deltaTime * PORTRAIT_MOVE_SPEED;

            // The right portrait's landing starts the rest of the intro. Both textboxes appear and
            // grow over 0.4 s, and their completion callbacks write the bios. The gradients grow
            // to just inside the boxes (498x166), and the VERSUS pop-up is created.
            if (rightPortraitPosition.x >= 445)
            {
                Music.Crash();

                rightPortraitPosition.x = 445;
                
                textboxLeft.gameObject.SetActive(true);
                textboxRight.gameObject.SetActive(true);
                Sequence seq = DOTween.Sequence();
                seq.Append(textboxLeft.rectTransform.DOSizeDelta(new Vector2(500, 168), 0.4f, false));
                seq.OnComplete(ShowBioTextLeft);

                gradient2.rectTransform.DOSizeDelta(new Vector2(498, 166), 0.4f, false);

                Sequence seq2 = DOTween.Sequence();
                seq2.Append(textboxRight.rectTransform.DOSizeDelta(new Vector2(500, 168), 0.4f, false));
                seq2.OnComplete(ShowBioTextRight);

                gradient1.rectTransform.DOSizeDelta(new Vector2(498, 166), 0.4f, false);


                TextPop.SetCanvas(parentCanvas);


                versusTextPop = new TextPop("VERSUS", new Vector2(0, 0), Color.yellow, 0.5f, 0.5f, 10000, 1.0f, TextPop.PopType.STANDARD);
            }
        }
        p2Portrait.rectTransform.localPosition = rightPortraitPosition;
    }

    /// <summary>
    /// Called when the left textbox tween completes. Writes player one's name at size 30 above its
    /// bio and sets ready, which is what lets Enter through.
    /// </summary>
    void ShowBioTextLeft()
    {
        p1Bio.text = string.Format("<size=30>{0}</size>\n{1}", Fighter.FIGHTER_NAME[(int)p1Type], bio[(int)p1Type]);
        ready = true;
    }

    /// <summary>
    /// Called when the right textbox tween completes; unlike the left callback it leaves ready
    /// alone.
    /// </summary>
    void ShowBioTextRight()
    {
        // A DTRICK mirror match in story mode shows the story text for player two; every other
        // pairing uses the bio table.
        if (p2Type == Fighter.FighterType.DTRICK && p1Type == Fighter.FighterType.DTRICK && GameState.Mode == GameMode.STORY_MODE)
        {
            p2Bio.text = string.Format("<size=30>{0}</size>\n{1}", Fighter.FIGHTER_NAME[(int)p2Type], storyP2DietrichBio);
        }
        else
        {
            p2Bio.text = string.Format("<size=30>{0}</size>\n{1}", Fighter.FIGHTER_NAME[(int)p2Type], bio[(int)p2Type]);
        }
    }

    /// <summary>
    /// Seconds until the battle starts by itself. As a public field, its starting value comes from
    /// the serialized scene data, and Update also uses it to limit when Enter is accepted.
    /// </summary>
    public float timeout;

    public float transitionDelayLength = 4;

    [Space]
    [Header("FMOD Stuff")]
    public FMODUnity.StudioBankLoader fumiBank;
    public FMODUnity.StudioBankLoader bunnyBank;
    public FMODUnity.StudioBankLoader dietrichBank;
    public FMODUnity.StudioBankLoader sergheiBank;
    public FMODUnity.StudioBankLoader fulanaBank;
    public FMODUnity.StudioBankLoader stagBank;
}
