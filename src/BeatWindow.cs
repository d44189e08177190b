/*
 * Drives one player's beat window panel. Open sets the panel's size from the row and beat counts,
 * picks that player's color and gradient, clears the beat slots and tweens the panel open; when
 * the tween ends, SetReady enables the slots, shows the player's tail and works out the countdown
 * height. UpdateBeatWindow does nothing until Ready is true. Once ready, it fills in letters
 * during react states and flashes the lead keys for beats 1 to 4 and the beat slots from beat 5
 * on. Close hides everything and tweens shut, and Terminated turns true when that ends. CountDown
 * and Feedback spawn text pops, with feedback wording chosen by the acting player's fighter type.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BeatWindow : MonoBehaviour
{

  private const float FEEDBACK_SIZE = 0.3f;

  /// <summary>
  /// Rows requested by Open; exactly 2 selects the tall layout and the 16 gradients, and any other
  /// value the short layout and the 8 gradients.
  /// </summary>
  private int beatRows;

  public Image menu;
  public Image menuBG;
  public Color p1Color;
  public Color p2Color;
  public Material gradient;
  public Sprite p1Gradient16;
  public Sprite p2Gradient16;
  public Sprite p1Gradient8;
  public Sprite p2Gradient8;
  public GameObject p1Tail;
  public GameObject p2Tail;
  public Image[] leadKeys;
  public Image[] beats;
  public float width;
  public float height;

  /// <summary>
  /// Inspector width captured in Start, so each Open begins from it even if an earlier short window
  /// narrowed width to 295.
  /// </summary>
  private float inspectorWidth;
  private Vector3 p1TailPosition;
  private Vector3 p2TailPosition;
  private float borderY;
  private int menuHeight;
  private bool ready;
  private bool terminated;

  [Space]
  [Header("Fonts")]
  public Font topaz;
  public Font openDyslexic;

  [Space]
  [Header("Colors")]
  public Color Teal;
  public Color Purple;
  public Color Orange;
  public Color Green;

  private bool isPlayerOne = true;
  private float tailY = -7f;
  private int totalBeats = 4;
  private Color playerColor;
  private Sprite playerGradient;
  /// <summary>
  /// Y position for countdown pops, recomputed in SetReady from the background and first lead key.
  /// </summary>
  private float leadkeyY = 98f;
  private string[] letters = new string[16];

  private const float MAXIMUM_BEAT_FLASH = 1f;
  private float beatThrob = 0f;
  private const float MAXIMUM_BEAT_THROB = 1.35f;

  /// <summary>
  /// Last state passed to UpdateBeatWindow; the feedback message properties read it to pick the
  /// acting player.
  /// </summary>
  private BattleState battleState;

  // Use this for initialization
  public void Start()
  {

    // Make sure its closed when we start
    menu.rectTransform.sizeDelta = new Vector2(0, 0);
    menuBG.rectTransform.sizeDelta = new Vector2(0, 0);

    // Start must run before Open, since Open relies on these captured width and tail positions.
    inspectorWidth = width;
    p1TailPosition = p1Tail.transform.localPosition;
    p2TailPosition = p2Tail.transform.localPosition;
    p1Tail.gameObject.SetActive(false);
    p2Tail.gameObject.SetActive(false);

    foreach (Image key in leadKeys)
    {
      key.enabled = false;
    }

    foreach (Image beat in beats)
    {
      if (GameState.OpenDyslexic)
      {
        beat.GetComponentInChildren<Text>().font = openDyslexic;
      }
      beat.gameObject.SetActive(false);
    }
  }

  void OnDestroy()
  {
  }

  void Music_onBeatCallback(FMOD.Studio.TIMELINE_BEAT_PROPERTIES beat)
  {
  }

  public void Open(int initialRows, int initialTotalBeats, bool playerOne)
  {
    ready = false;
    terminated = false;

    beatRows = initialRows;
    // Worked example: 2 rows gives 16 + 8 = 24, and 1 row gives 8 + 7 = 15.
    menuHeight = (8 * beatRows) + (beatRows + 6);


    totalBeats = initialTotalBeats;
    // Sized to the beat count of this opening.
    letters = new string[totalBeats];

    // Set the height based on the number of rows of the beat window
    width = inspectorWidth;
    // Only exactly 2 rows gets the 207 tall layout; any other count falls through to 145 tall,
    // narrowed to 295 wide when there are fewer than 8 beats.
    if (beatRows == 2)
    {
      height = 207;
      borderY = -6f;
    }
    else
    {
      height = 145;
      if (totalBeats < 8)
      {
        width = 295;
      }

    }

    // Set the left/right mode and the player number
    isPlayerOne = playerOne;

    // Set the player color
    if (isPlayerOne)
    {
      playerColor = p1Color;
      if (beatRows == 2)
      {
        playerGradient = p1Gradient16;
      }
      else
      {
        playerGradient = p1Gradient8;
      }

    }
    else
    {
      playerColor = p2Color;
      if (beatRows == 2)
      {
        playerGradient = p2Gradient16;
      }
      else
      {
        playerGradient = p2Gradient8;
      }
    }

    // Setup Lead keys
    foreach (Image key in leadKeys)
    {
      key.enabled = true;
      key.color = playerColor;
    }

    // Setup submit beat keys
    for (int i = 0; i < totalBeats; i++)
    {
      beats[i].gameObject.SetActive(true);
      beats[i].color = playerColor;
      beats[i].GetComponentInChildren<Text>().text = string.Empty;
      beats[i].enabled = false;
    }

    menuBG.sprite = playerGradient;
    // Tails are moved inward for 4-beat windows only and back to their places for larger counts.
    if (totalBeats == 4)
    {
      p1Tail.transform.localPosition = new Vector2(-90, p1Tail.transform.localPosition.y);
      p2Tail.transform.localPosition = new Vector2(90, p2Tail.transform.localPosition.y);
    }
    else
    {
      p1Tail.transform.localPosition = p1TailPosition;
      p2Tail.transform.localPosition = p2TailPosition;
    }

    // Animate
    Sequence mySequenceA = DOTween.Sequence();
    mySequenceA.Append(menu.rectTransform.DOSizeDelta(new Vector2(width, height), 0.2F, false));
    mySequenceA.OnComplete(SetReady);

    Sequence mySequenceB = DOTween.Sequence();
    mySequenceB.Append(menuBG.rectTransform.DOSizeDelta(new Vector2(width - 10, height - 5), 0.2F, false));
  }

  /// <summary>
  /// The totalBeats parameter hides the field of the same name, and diss and response must each
  /// have at least that many entries.
  /// </summary>
  public void UpdateBeatWindow(float beatNumberVideo, float beatFlash, int totalBeats, BattleState bttlState, char[] diss, char[] response)
  {
    if (!Ready)
    {
      return;
    }

    this.battleState = bttlState;

    // In react states the diss letter is written in black, then a response letter for the same
    // slot overwrites it in white. The characters '.', ' ' and '0' count as empty and leave the
    // slot's text unchanged.
    if (battleState == BattleState.PLAYER_TWO_REACT || battleState == BattleState.PLAYER_ONE_REACT)
    {
      for (int i = 0; i < totalBeats; i++)
      {
        if (diss[i] != '.' && diss[i] != ' ' && diss[i] != '0')
        {
          beats[i].GetComponentInChildren<Text>().text = diss[i].ToString();
          beats[i].GetComponentInChildren<Text>().color = Color.black;
        }

        if (response[i] != '.' && response[i] != ' ' && response[i] != '0')
        {
          beats[i].GetComponentInChildren<Text>().text = response[i].ToString();
          beats[i].GetComponentInChildren<Text>().color = Color.white;
        }

      }

    }

    // Exact float comparisons, so a key flashes only when beatNumberVideo is a whole number: at
    // 2.0 key 1 lerps toward white, while at 2.5 all four keys show the plain player color.
    if (beatNumberVideo > 0 && beatNumberVideo < 5)
    {
      if (beatNumberVideo == 1)
        leadKeys[0].color = Color.Lerp(playerColor, Color.white, beatFlash);
      else
        leadKeys[0].color = playerColor;

      if (beatNumberVideo == 2)
        leadKeys[1].color = Color.Lerp(playerColor, Color.white, beatFlash);
      else
        leadKeys[1].color = playerColor;

      if (beatNumberVideo == 3)
        leadKeys[2].color = Color.Lerp(playerColor, Color.white, beatFlash);
      else
        leadKeys[2].color = playerColor;

      if (beatNumberVideo == 4)
        leadKeys[3].color = Color.Lerp(playerColor, Color.white, beatFlash);
      else
        leadKeys[3].color = playerColor;

    }

    // Beats from 5 on map to slots: 5 gives slot 0, and 6.7 truncates to 6, giving slot 1.
    int beatIndex = (int)beatNumberVideo - 5;
    if (beatNumberVideo > 4)
    {
      for (int i = 0; i < totalBeats; i++)
      {
        // The current slot flashes only in the four act and react states or in versus mode; every
        // other slot is reset to the player color.
        if (i == beatIndex &&
            (
                battleState == BattleState.PLAYER_ONE_ACT
                || battleState == BattleState.PLAYER_ONE_REACT
                || GameState.Mode == GameMode.VERSUS_MODE
                || battleState == BattleState.PLAYER_TWO_ACT
                || battleState == BattleState.PLAYER_TWO_REACT
            )
          )
        {
          beats[i].color = Color.Lerp(playerColor, Color.white, beatFlash);
        }
        else
        {
          beats[i].color = playerColor;
        }
      }
    }

  }

  /// <summary>
  /// The index is not range-checked here, unlike FeedbackOffset.
  /// </summary>
  public void SetLetter(Color letterColor, int index, char letter)
  {
    beats[index].GetComponentInChildren<Text>().color = letterColor;
    beats[index].GetComponentInChildren<Text>().text = letter.ToString();

  }

  public void SetReady()
  {
    for (int i = 0; i < totalBeats; i++)
    {
      beats[i].enabled = true;
    }

    if (isPlayerOne)
    {
      p1Tail.gameObject.SetActive(true);
    }
    else
    {
      p2Tail.gameObject.SetActive(true);
    }

    // Top edge of the background (its center y plus half its height), minus the lead key's
    // anchored y, minus one and a half key heights. It uses the background size as it stands when
    // the menu's open tween completes.
    leadkeyY = menuBG.rectTransform.localPosition.y + (menuBG.rectTransform.sizeDelta.y / 2) - leadKeys[0].rectTransform.anchoredPosition.y - leadKeys[0].rectTransform.sizeDelta.y - (leadKeys[0].rectTransform.sizeDelta.y / 2);


    ready = true;
  }

  public bool Ready
  {
    get
    {
      return ready;
    }
  }

  public bool Terminated
  {
    get
    {
      return terminated;
    }
  }

  /// <summary>
  /// Keys, slots and tail are hidden at once, then the panel shrinks over 0.4 seconds; Terminated
  /// becomes true only when the menu tween finishes.
  /// </summary>
  public void Close()
  {
    foreach (Image key in leadKeys)
    {
      key.enabled = false;
    }

    // Remove submit beat key content, and deactivate
    for (int i = 0; i < totalBeats; i++)
    {
      beats[i].GetComponentInChildren<Text>().text = string.Empty;
      beats[i].gameObject.SetActive(false);
    }

    if (isPlayerOne)
    {
      p1Tail.gameObject.SetActive(false);
    }
    else
    {
      p2Tail.gameObject.SetActive(false);
    }

    // Animate
    Sequence mySequenceA = DOTween.Sequence();
    mySequenceA.Append(menu.rectTransform.DOSizeDelta(new Vector2(0, 0), 0.4F, false));
    mySequenceA.OnComplete(SetTerminated);

    Sequence mySequenceB = DOTween.Sequence();
    mySequenceB.Append(menuBG.rectTransform.DOSizeDelta(new Vector2(0, 0), 0.4F, false));
  }

  /// <summary>
  /// Called when the close tween completes, leaving the window not ready and terminated.
  /// </summary>
  private void SetTerminated()
  {
    ready = false;
    terminated = true;
  }

  /// <summary>
  /// Clears both flags without touching any visuals or tweens.
  /// </summary>
  public void ResetWindow()
  {
    ready = false;
    terminated = false;
  }

  /// <summary>
  /// Beats 1 to 4 show "4" down to "1" at x = -48, -16, 16 and 48, each 32 units apart, at
  /// leadkeyY; any other beat number shows nothing.
  /// </summary>
  public void CountDown(Color color, int beatNumber)
  {
    if (beatNumber == 1)
    {
      new TextPop("4", new Vector2(-48f, leadkeyY), color, 0f, Sound.BeatLength / 4, Sound.BeatLength, 0.2f, TextPop.PopType.STANDARD);
    }
    if (beatNumber == 2)
    {
      new TextPop("3", new Vector2(-16f, leadkeyY), color, 0f, Sound.BeatLength / 4, Sound.BeatLength, 0.2f, TextPop.PopType.STANDARD);
    }
    if (beatNumber == 3)
    {
      new TextPop("2", new Vector2(16f, leadkeyY), color, 0f, Sound.BeatLength / 4, Sound.BeatLength, 0.2f, TextPop.PopType.STANDARD);
    }
    if (beatNumber == 4)
    {
      new TextPop("1", new Vector2(48f, leadkeyY), color, 0f, Sound.BeatLength / 4, Sound.BeatLength, 0.2f, TextPop.PopType.STANDARD);
    }
  }

  /// <summary>
  /// Perfect pops are orange, Great pops green and the rest purple, each placed just above the
  /// given slot.
  /// </summary>
  public void Feedback(FeedbackType feedbackType, int index)
  {
    switch (feedbackType)
    {
      case FeedbackType.PERFECT:
        new TextPop(PerfectMessage, FeedbackOffset(index), Orange, 0f, Sound.BeatLength / 4, Sound.BeatLength, FEEDBACK_SIZE, TextPop.PopType.PERFECT);
        break;
      case FeedbackType.GREAT:
        new TextPop("Great!", FeedbackOffset(index), Green, 0f, Sound.BeatLength / 4, Sound.BeatLength, FEEDBACK_SIZE, TextPop.PopType.GREAT);
        break;
      case FeedbackType.GOOD:
        new TextPop(GoodMessage, FeedbackOffset(index), Purple, 0f, Sound.BeatLength / 4, Sound.BeatLength, FEEDBACK_SIZE, TextPop.PopType.GOOD);
        break;
      case FeedbackType.MISS:
        new TextPop(MissMessage, FeedbackOffset(index), Purple, 0f, Sound.BeatLength / 4, Sound.BeatLength, FEEDBACK_SIZE, TextPop.PopType.MISS);
        break;
      case FeedbackType.WRONG:
        new TextPop("Wrong!", FeedbackOffset(index), Purple, 0f, Sound.BeatLength / 4, Sound.BeatLength, FEEDBACK_SIZE, TextPop.PopType.WRONG);
        break;
    }
  }

  /// <summary>
  /// Worked example: a slot at local (30, -12) gives (30, -2). An index outside 0..totalBeats-1
  /// logs and falls back to (0, 0).
  /// </summary>
  private Vector2 FeedbackOffset(int index)
  {
    Vector2 offset = new Vector2(0f, 0f);
    if (index >= 0 && index < totalBeats)
    {
      Vector2 beatPosition = (beats[index].rectTransform.localPosition);
      offset = beatPosition + new Vector2(0f, 10f);
    }
    else
    {
      Debug.Log("Index " + index + " is out of range, you should fix that!");
    }
    return offset;
  }

  /// <summary>
  /// Uses the player one fighter in player one act or react states and the player two fighter in
  /// player two states; for any other state or fighter it returns the default message.
  /// </summary>
  private string PerfectMessage
  {
    get
    {
      string msg = "Perfect!";
      if (battleState == BattleState.PLAYER_ONE_ACT || battleState == BattleState.PLAYER_ONE_REACT)
      {
        if (GameState.PlayerOne.Type == Fighter.FighterType.DTRICK)
        {
          msg = "Bitchin.";
        }
        else if (GameState.PlayerOne.Type == Fighter.FighterType.JO)
        {
          msg = "Wow!";
        }
        else if (GameState.PlayerOne.Type == Fighter.FighterType.TATSUFUMI)
        {
          msg = "Dayum!";
        }
      }
      else if (battleState == BattleState.PLAYER_TWO_ACT || battleState == BattleState.PLAYER_TWO_REACT)
      {
        if (GameState.PlayerTwo.Type == Fighter.FighterType.DTRICK)
        {
          msg = "Bitchin.";
        }
        else if (GameState.PlayerTwo.Type == Fighter.FighterType.JO)
        {
          msg = "Wow!";
        }
        else if (GameState.PlayerTwo.Type == Fighter.FighterType.TATSUFUMI)
        {
          msg = "Dayum!";
        }
      }
      return msg;
    }
  }

  /// <summary>
  /// Same state and fighter selection as PerfectMessage, with its own fighter-specific words.
  /// </summary>
  private string GoodMessage
  {
    get
    {
      string msg = "Good!";
      if (battleState == BattleState.PLAYER_ONE_ACT || battleState == BattleState.PLAYER_ONE_REACT)
      {
        if (GameState.PlayerOne.Type == Fighter.FighterType.DTRICK)
        {
          msg = "Meh";
        }
        else if (GameState.PlayerOne.Type == Fighter.FighterType.TATSUFUMI)
        {
          msg = "OK!";
        }
        else if (GameState.PlayerOne.Type == Fighter.FighterType.SERGHEI)
        {
          msg = "Bine!";
        }
        else if (GameState.PlayerOne.Type == Fighter.FighterType.FULANA)
        {
          msg = "Bueno!";
        }
      }
      else if (battleState == BattleState.PLAYER_TWO_ACT || battleState == BattleState.PLAYER_TWO_REACT)
      {
        if (GameState.PlayerTwo.Type == Fighter.FighterType.DTRICK)
        {
          msg = "Meh";
        }
        else if (GameState.PlayerTwo.Type == Fighter.FighterType.TATSUFUMI)
        {
          msg = "OK!";
        }
        else if (GameState.PlayerTwo.Type == Fighter.FighterType.SERGHEI)
        {
          msg = "Bine!";
        }
        else if (GameState.PlayerTwo.Type == Fighter.FighterType.FULANA)
        {
          msg = "Bueno!";
        }
      }
      return msg;
    }
  }

  /// <summary>
  /// Only one fighter type changes the miss text; all others keep the default.
  /// </summary>
  private string MissMessage
  {
    get
    {
      string msg = "Miss!";
      if (battleState == BattleState.PLAYER_ONE_ACT || battleState == BattleState.PLAYER_ONE_REACT)
      {
        if (GameState.PlayerOne.Type == Fighter.FighterType.DTRICK)
        {
          msg = "FFS!";
        }
      }
      else if (battleState == BattleState.PLAYER_TWO_ACT || battleState == BattleState.PLAYER_TWO_REACT)
      {
        if (GameState.PlayerTwo.Type == Fighter.FighterType.DTRICK)
        {
          msg = "FFS!";
        }
      }
      return msg;
    }
  }
}
