/*
 * Unity UI view for one fighter: it holds prebuilt Image objects for every fighter kind and
 * costume, enables the one matching the assigned Fighter, and redraws it from that fighter's
 * events. Assigning Fighter picks the image, subscribes to sprite changes and to extra events by
 * type (bling for SERGHEI, the diss hop for FULANA, victory for STAG), and hooks an opposing
 * STAG's victory to play the losing shadow. Update drives the fighter's own Update, so its
 * animation and emotion timers advance only while this component updates. OnDestroy removes the
 * subscriptions the setter made.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FighterAvatar: MonoBehaviour {

    public Image fighterSprite;
    public Image blingee;
    Fighter fighter;
    /// <summary>
    /// Indexed by (int)FighterType, one image per kind; altFighterSprites has the same layout for
    /// alternate costumes.
    /// </summary>
    public Image[] fighterSprites;
    public Image[] altFighterSprites;
    [Header("Stag Victory"), Space]
    public Image stagVictory;
    public Sprite[] stagVictorySprite;
    public Sprite[] altStagVictorySprite;
    /// <summary>
    /// Anchored y that the victory image moves to when STAG wins.
    /// </summary>
    float stagVictoryY = 9.9f;
    float startingY = 482f;
    /// <summary>
    /// Once true, sprite changes cycle the victory frames instead of updating the normal image;
    /// nothing in this class sets it back.
    /// </summary>
    bool bStagVictory;
    int stagVictoryFrame;
    public Image victoryShadow;

    public Color shadowColor;
    public Color victoryShadowColor;

    /// <summary>
    /// Hides every image so only the one chosen when Fighter is assigned becomes visible.
    /// </summary>
    void Awake()
    {
        foreach(Image image in fighterSprites)
        {
            image.enabled = false;
        }
        foreach(Image image in altFighterSprites)
        {
            image.enabled = false;
        }
        blingee.enabled = false;
        stagVictory.enabled = false;
        victoryShadow.enabled = false;
    }
    // Use this for initialization
    void Start () {

    }
	
    /// <summary>
    /// A null value or the current fighter leaves everything as it is.
    /// </summary>
    public Fighter Fighter
    {
        get { return fighter; }
        set
        {
            if(value != null && fighter != value)
            {
                fighter = value;

                if(fighter.AltCostume)
                {
                    // The alternate STAG costume also starts the victory image on its first
                    // alternate frame.
                    fighterSprite = altFighterSprites[(int)fighter.Type];
                    if(fighter.Type == Fighter.FighterType.STAG)
                    {
                        stagVictory.sprite = altStagVictorySprite[0];
                    }
                }
                else
                {
                    fighterSprite = fighterSprites[(int)fighter.Type];
                }
                fighterSprite.enabled = true;
                fighter.onCurrentSpriteChanged += Fighter_onCurrentSpriteChanged;
                if(fighter.Type == Fighter.FighterType.SERGHEI)
                {
                    fighter.onCurrentBlingChanged += Fighter_onCurrentBlingChanged;
                }else if(fighter.Type == Fighter.FighterType.FULANA)
                {
                    fighter.onFulanaDiss += Fighter_onFulanaDiss;
                }else if(fighter.Type == Fighter.FighterType.STAG)
                {
                    fighter.onStagVictory += Fighter_onStagVictory;
                }
                // A right-facing fighter watches PlayerTwo and a left-facing one watches
                // PlayerOne; if that opponent is STAG, its victory runs LostToStag here.
                if(GameState.PlayerTwo != null)
                {
                    if(fighter.Facing == Fighter.Orientation.FACING_RIGHT && GameState.PlayerTwo.Type == Fighter.FighterType.STAG)
                    {
                        GameState.PlayerTwo.onStagVictory += LostToStag;
                    }
                    else if(fighter.Facing == Fighter.Orientation.FACING_LEFT && GameState.PlayerOne.Type == Fighter.FighterType.STAG)
                    {
                        GameState.PlayerOne.onStagVictory += LostToStag;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Swaps the normal image for the victory image, then after 0.5 s moves it to stagVictoryY in
    /// 0.1 s and squashes it to 0.9 and back over 0.2 s. A second sequence calls Music.Crash at
    /// 0.59 s, just before the move ends at 0.6 s.
    /// </summary>
    private void Fighter_onStagVictory()
    {
        bStagVictory = true;
        fighterSprite.enabled = false;
        stagVictory.enabled = true;
        Sequence S = DOTween.Sequence();
        S.AppendInterval(0.5f);
        S.Append(stagVictory.rectTransform.DOAnchorPosY(stagVictoryY, 0.1f));
        S.Append(stagVictory.rectTransform.DOScaleY(0.9f, 0.1f));
        S.Append(stagVictory.rectTransform.DOScaleY(1f, 0.1f));

        Sequence S2 = DOTween.Sequence();
        S2.AppendInterval(0.59f);
        S2.AppendCallback(() =>
        {
            Music.Crash();
        });

    }
    /// <summary>
    /// Fades the shadow in over 0.5 s while the fighter image tints to shadowColor in parallel;
    /// after 0.05 s more the image collapses to zero height in 0.05 s, ending at 0.6 s.
    /// </summary>
    void LostToStag()
    {
        victoryShadow.enabled = true;
        Sequence S1 = DOTween.Sequence();
        S1.Append(victoryShadow.DOColor(victoryShadowColor, 0.5f));
        S1.AppendInterval(0.05f);
        S1.Append(fighterSprite.rectTransform.DOScaleY(0f, 0.05f));
        Sequence S2 = DOTween.Sequence();
        S2.Append(fighterSprite.DOColor(shadowColor, 0.5f));
    }
    // Update is called once per frame
    void Update () {
	    // Without this call the fighter's frames, sprite events and emotion timer never advance.
	    if(fighter != null)
        {
            fighter.Update();
        }
	}

    /// <summary>
    /// Removes the handlers the setter added, chosen by the same type and facing tests.
    /// </summary>
    private void OnDestroy()
    {
        if (fighter != null)
        {
            fighter.onCurrentSpriteChanged -= Fighter_onCurrentSpriteChanged;
            if (fighter.Type == Fighter.FighterType.SERGHEI)
            {
                fighter.onCurrentBlingChanged -= Fighter_onCurrentBlingChanged;
            }else if(fighter.Type == Fighter.FighterType.FULANA)
            {
                fighter.onFulanaDiss -= Fighter_onFulanaDiss;
            }
            else if (fighter.Type == Fighter.FighterType.STAG)
            {
                fighter.onStagVictory -= Fighter_onStagVictory;
            }

            if (GameState.PlayerTwo != null)
            {
                if (fighter.Facing == Fighter.Orientation.FACING_RIGHT && GameState.PlayerTwo.Type == Fighter.FighterType.STAG)
                {
                    GameState.PlayerTwo.onStagVictory -= LostToStag;
                }
                else if (fighter.Facing == Fighter.Orientation.FACING_LEFT && GameState.PlayerOne.Type == Fighter.FighterType.STAG)
                {
                    GameState.PlayerOne.onStagVictory -= LostToStag;
                }
            }
        }
    }

    /// <summary>
    /// Moves the image 8 units up for true and 8 down for false, so each true needs a matching
    /// false to return to the start height.
    /// </summary>
    private void Fighter_onFulanaDiss(bool isDiss)
    {
        if(isDiss)
        {
            fighterSprite.rectTransform.localPosition = (Vector2)fighterSprite.rectTransform.localPosition + new Vector2(0, 8);
        }
        else
        {
            fighterSprite.rectTransform.localPosition = (Vector2)fighterSprite.rectTransform.localPosition + new Vector2(0, -8);
        }
    }

    /// <summary>
    /// Places the bling image by type 0 to 5, with one set of offsets for right-facing or winning
    /// poses and another otherwise; other types land at the origin unrotated. Type 4 rotates 15
    /// degrees per frame from -15, so frame 2 gives 15 degrees.
    /// </summary>
    private void Fighter_onCurrentBlingChanged(Sprite currentBling, int blingType, int blingFrame)
    {
        blingee.sprite = currentBling;
        if(currentBling != null)
        {
            ShowBling(true);
            Vector2 drawPosition = new Vector2(0, 0);
            float rotation = 0;
            if(fighter.Facing == Fighter.Orientation.FACING_RIGHT || fighter.Animation == Fighter.AnimationType.WIN)
            {
                switch(blingType)
                {
                    case 0:
                        //hat
                        drawPosition = new Vector2(123, 149);
                        break;
                    case 1:
                        // Slides 4 units per frame: frame 0 gives x 154, frame 3 gives x 166.
                        drawPosition = new Vector2(150 + 4 + (blingFrame * 4), 149 - 5);
                        break;
                    case 2:
                        //glasses
                        drawPosition = new Vector2(190, 149 - 9);
                        break;
                    case 3:
                        drawPosition = new Vector2(123 - 17, 149 - 33);
                        break;
                    case 4:
                        drawPosition = new Vector2(123, 149 - 101);
                        rotation = -15 + 15 * blingFrame;
                        break;
                    case 5:
                        drawPosition = new Vector2(191, 149 - 109);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch(blingType)
                {
                    case 0:
                        //hat
                        drawPosition = new Vector2(92, 148);
                        break;
                    case 1:
                        drawPosition = new Vector2(-31 + (blingFrame * 4), 148);
                        break;
                    case 2:
                        //glasses
                        drawPosition = new Vector2(2, 149 - 9);
                        break;
                    case 3:
                        drawPosition = new Vector2(84, 149 - 33);
                        break;
                    case 4:
                        drawPosition = new Vector2(123 - 88, 149 - 101);
                        rotation = -15 + 15 * blingFrame;
                        break;
                    case 5:
                        drawPosition = new Vector2(191 - 199, 149 - 109);
                        break;
                    default:
                        break;
                }
            }
            // Rotation is written every time, so types other than 4 reset it to 0.
            blingee.transform.eulerAngles = new Vector3(0, 0, rotation);
            blingee.rectTransform.anchoredPosition = drawPosition;
        }
        else
        {
            ShowBling(false);
        }
    }

    /// <summary>
    /// SetNativeSize sizes the image to its current sprite, so it runs after the sprite has been
    /// assigned.
    /// </summary>
    public void ShowBling(bool show)
    {
        blingee.enabled = show;
        blingee.SetNativeSize();
    }

    /// <summary>
    /// During a STAG victory the incoming sprite is ignored and each change toggles the victory
    /// image between frames 0 and 1, using the alternate set for the alternate costume.
    /// </summary>
    private void Fighter_onCurrentSpriteChanged(Sprite currentSprite)
    {
        if(!bStagVictory)
        {
            fighterSprite.sprite = currentSprite;
        }
        else
        {
            stagVictoryFrame++;
            if(stagVictoryFrame > 1)
            {
                stagVictoryFrame = 0;
            }
            stagVictory.sprite = fighter.AltCostume ? altStagVictorySprite[stagVictoryFrame] : stagVictorySprite[stagVictoryFrame];
        }
    }
}
