/*
 * Shows a short turn banner. Open sets the caption, tints both speed-line strips with the acting
 * player's colour, shows that player's portrait and grows both strips from 0 to 150 high over 0.4
 * s. When the first strip finishes growing, ShowDissText reveals the caption, switches opening to
 * open, and after 0.25 s calls Close. Close hides the caption and portraits and shrinks the strips
 * over 0.1 s, and FinishClosing then clears open and sets terminated. While opening or open,
 * Update scrolls the two strips across a 1280-unit cycle so that they alternate. Callers can poll
 * open, opening and terminated to follow the banner.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using RavingBots.MultiInput;


public class DissPrompt : MonoBehaviour
{
    //Banner dimensions
    private const int TEXTBOX_MARGIN = 8;
    private const int MENU_WIDTH = 44;
    private const int MENU_HEIGHT = 3;
    private const int MENU_X = 136;
    private const int MENU_Y = 52;

    public Image portrait;
    public Image portrait2;
    public Sprite[] p1Portraits;
    public Sprite[] p1AltPortraits;
    public Sprite[] p2Portraits;
    public Sprite[] p2AltPortraits;
    public Image speedlines1;
    public Image speedlines2;
    public TextMeshProUGUI text;
    public Color p1Color;
    public Color p2Color;
    public TMP_FontAsset openDyslexic;
    public float speedlineMoveSpeed;
    public bool open;
    public bool opening;
    public bool terminated;
    private      bool       playerOne        = true;
    private      float      speedLinesOffset = 0f;
    /// <summary>
    /// Starts one strip width (640) behind the first strip, so the two 640-wide strips sit end to
    /// end and form a continuous band.
    /// </summary>
    private      float      speedLinesOffset2 = -640f;
    
    // Start is called before the first frame update
    public void Start()
    {
        text.enabled = false;
        portrait.enabled = false;
        portrait2.enabled = false;
        // The strips start with zero height, which keeps them invisible until Open tweens them up
        // to 150.
        speedlines1.rectTransform.sizeDelta = new Vector2(640, 0);
        speedlines2.rectTransform.sizeDelta = new Vector2(640, 0);

        if (GameState.OpenDyslexic)
        {
            text.font = openDyslexic;
        }
    }

    // Update is called once per frame
    public void Update()
    {
        // open stays true until FinishClosing runs, so the strips keep scrolling while they shrink
        // in Close.
        if(open || opening)
        {
            speedLinesOffset += Time.deltaTime * speedlineMoveSpeed;
            speedLinesOffset2 += Time.deltaTime * speedlineMoveSpeed;
            if(speedLinesOffset >= 640)
            {
                // Wraps back by two strip widths: an offset of 645 becomes -635, which puts this
                // strip behind the other one. The other strip is then at about 5.
                speedLinesOffset -= 1280;
            }
            if(speedLinesOffset2 >= 640)
            {
                speedLinesOffset2 -= 1280;
            }
            speedlines1.rectTransform.localPosition = new Vector2(speedLinesOffset, 0);        
            speedlines2.rectTransform.localPosition = new Vector2(speedLinesOffset2, 0);        
        }
    }

    public void Open(bool isPlayerOne, bool isRetort)
    {
        if(isRetort)
        { 
            text.text = "OH YEAH?";
        }
        else
        {
            text.text = "MY TURN!";
        }

        opening = true;
        terminated = false;

        playerOne = isPlayerOne;

        if(playerOne)
        {
            speedlines1.color = p1Color;
            speedlines2.color = p1Color;
            portrait.enabled = true;
            // Portrait arrays are indexed by the fighter type's integer value, so each array needs
            // one sprite per type, in that order.
            if(GameState.PlayerOne.AltCostume)
            {
                portrait.sprite = p1AltPortraits[(int)GameState.PlayerOne.Type];
            }
            else
            {
                portrait.sprite = p1Portraits[(int)GameState.PlayerOne.Type];
            }
        }
        else
        {
            speedlines1.color = p2Color;
            speedlines2.color = p2Color;
            portrait2.enabled = true;
            if(GameState.PlayerTwo.AltCostume)
            {
                portrait2.sprite = p2AltPortraits[(int)GameState.PlayerTwo.Type];
            }
            else
            {
                portrait2.sprite = p2Portraits[(int)GameState.PlayerTwo.Type];
            }
        }

        var speedlinesSeq = DOTween.Sequence();
        speedlinesSeq.Append(speedlines1.rectTransform.DOSizeDelta(new Vector2(640, 150), 0.4f));
        // Only the first strip's tween triggers the caption; both tweens last the same 0.4 s.
        speedlinesSeq.OnComplete(ShowDissText);
        var speedlines2Seq = DOTween.Sequence();
        speedlines2Seq.Append(speedlines2.rectTransform.DOSizeDelta(new Vector2(640, 150), 0.4f));

    }

    public void Close()
    {
        text.enabled = false;
        portrait.enabled = false;
        portrait2.enabled = false;
        var speedlinesSeq = DOTween.Sequence();
        speedlinesSeq.Append(speedlines1.rectTransform.DOSizeDelta(new Vector2(640, 0), 0.1f));
        var speedlines2Seq = DOTween.Sequence();
        speedlines2Seq.Append(speedlines2.rectTransform.DOSizeDelta(new Vector2(640, 0), 0.1f));
        // Completion is hooked to the second strip's shrink; both last 0.1 s.
        speedlines2Seq.OnComplete(FinishClosing);
    }

    private void ShowDissText()
    {
        text.enabled = true;
        open = true;
        opening = false;

        var sequence = DOTween.Sequence();
        sequence.AppendInterval(0.25f);
        // Keeps the caption on screen for 0.25 s before closing starts.
        sequence.OnComplete(Close);
    }
    private void FinishClosing()
    {
        open = false;
        terminated = true;
    }
}
