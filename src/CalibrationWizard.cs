/*
 * Runs a latency calibration screen. Start saves the stored latency, sets Latency to tempOffset,
 * starts the battle music and registers beat callbacks. Each beat callback relights the key and
 * allows one Space press. Each press records Sound.PlayerBeatDeviation, and every eighth press
 * closes a round: the trimmed mean of the eight values either accepts the latency and returns to
 * the title, or moves the latency 0.05 toward it and starts a new round. Escape restores the saved
 * latency and leaves.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using RavingBots.MultiInput;
using DG.Tweening;

public class CalibrationWizard : MonoBehaviour
{

  public Image beatKey;
  public Color playerColor;
  public Canvas popCanvas;

  [Space]
  [Header("Text")]
  public TextMeshProUGUI text;
  public TextMeshProUGUI confirmMsg;
  public TMP_FontAsset openDyslexic;

  private const float MAXIMUM_BEAT_FLASH = 1f;
  private float beatThrob = 0f;
  private const float MAXIMUM_BEAT_THROB = 1.35f;

  private bool ready = false;
  private float beatFlash;
  /// <summary>
  /// Written each time a round is rejected.
  /// </summary>
  private float previousAvgDeviation = 100f;

  private const float PERFECT_THRESHOLD = 0.05f;
  private const float GREAT_THRESHOLD = 0.15f;
  private const float GOOD_THRESHOLD = 0.25f;

  /// <summary>
  /// Written into GameState.Latency in Start as the starting value for calibration.
  /// </summary>
  private float tempOffset;
  /// <summary>
  /// Latency in effect before calibration, restored when the player leaves with Escape.
  /// </summary>
  private float currentOffset;

  /// <summary>
  /// True after a Space press within the current beat; reset by the beat callback so only one press
  /// counts per beat.
  /// </summary>
  bool beatHit = false;
  int beatNumber = 0;
  private float avgDeviation;
  /// <summary>
  /// One deviation per press of the current round, indexed by beatNumber - 1.
  /// </summary>
  private float[] deviations = new float[8];
  private const int INTERVAL = 8;
  /// <summary>
  /// Rounds completed so far; checked before it is incremented.
  /// </summary>
  private int attempts = 0;

  // Use this for initialization
  void Start()
  {
    GameState.Load();

    Fade.FadeIn(0.5f, false, null);

    TextPop.SetCanvas(popCanvas);

    if (GameState.OpenDyslexic)
    {
      text.font = openDyslexic;
      confirmMsg.font = openDyslexic;
    }

    confirmMsg.enabled = false;

    currentOffset = GameState.Latency;
    GameState.Latency = tempOffset;

    beatKey.color = playerColor;

    Music.LoadBattleThemes();
    Sound.PlayMusic(Fighter.FighterType.DTRICK);
    // Both delegates registered here are removed in OnDestroy.
    Music.ManageBeatCallbackDelegate(this.Music_onBeatCallback, true);
    Music.ManageBeatCallbackDelegate(Sound.OnBeatCallback, true);

    ready = true;
  }

  void Music_onBeatCallback(FMOD.Studio.TIMELINE_BEAT_PROPERTIES beat)
  {
    if (ready == false)
    {
      return;
    }

    // Decays at 4 per second in Update, so it reaches 0 after 0.3 seconds. Color.Lerp clamps at 1,
    // so the key stays fully white for the first 0.05 seconds.
    beatFlash = 1.2f;
    beatHit = false;
  }

  void OnDestroy()
  {
    Music.StopBattleMusic(Fighter.FighterType.DTRICK);
    Music.ManageBeatCallbackDelegate(this.Music_onBeatCallback, false);
    Music.ManageBeatCallbackDelegate(Sound.OnBeatCallback, false);
  }

  // Update is called once per frame
  void Update()
  {
    // Escape is ignored while a press is pending this beat. Otherwise it restores the
    // pre-calibration latency before going to the title.
    if (Input.GetKeyDown(KeyCode.Escape) && !beatHit)
    {
      ready = false;
      Music.Cancel();
      GameState.Latency = currentOffset;
      TitleManager.firstVisit = false;
      GameState.GoToTitle(null, true);

    }

    // Beat flash background
    if (ready)
    {
      Sound.Update();
      beatKey.color = Color.Lerp(playerColor, Color.white, beatFlash);
    }
    else
    {
      beatKey.color = playerColor;
    }

    if (Input.GetKeyDown(KeyCode.Space) && !beatHit && ready)
    {
      beatNumber++;

      float deviation = Sound.PlayerBeatDeviation;
      Debug.Log(string.Format("Beat Number {0}, Deviation: {1}", beatNumber, deviation));
      beatHit = true;


      deviations[beatNumber - 1] = deviation;
      // Presses 1 to 7 get a feedback pop based on the absolute deviation. The eighth press gets
      // no pop and instead scores the round.
      if (beatNumber < 8)
      {
        if (Mathf.Abs(deviation) <= PERFECT_THRESHOLD)
        {
          Feedback(FeedbackType.PERFECT);
        }
        else if (Mathf.Abs(deviation) <= GREAT_THRESHOLD)
        {
          Feedback(FeedbackType.GREAT);
        }
        else if (Mathf.Abs(deviation) <= GOOD_THRESHOLD)
        {
          Feedback(FeedbackType.GOOD);
        }
        else
        {
          Feedback(FeedbackType.MISS);
        }
      }
      else if (beatNumber >= 8)
      {
        // Drops the lowest and highest values and averages the remaining six. Worked example:
        // 0.02, 0.03, -0.01, 0.04, 0.30, 0.02, 0.03, 0.01 sum to 0.44. Removing -0.01 and 0.30
        // leaves 0.15, and 0.15 / 6 = 0.025, which is within the Perfect threshold.
        avgDeviation = (deviations.Sum() - deviations.Min() - deviations.Max()) / 6;

        if (Mathf.Abs(avgDeviation) <= PERFECT_THRESHOLD)
        {
          Debug.Log(string.Format("Avg Deviation is {0}, within Perfect Threshold, with Latency {1}", avgDeviation, GameState.Latency));
          ready = false;
          confirmMsg.enabled = true;
          TitleManager.firstVisit = false;
          GameState.GoToTitle(null, true);
        }
        else if (Mathf.Abs(avgDeviation) <= GREAT_THRESHOLD && attempts >= 3)
        {
          Debug.Log(string.Format("Avg Deviation is {0}, within Great Threshold, with Latency {1}", avgDeviation, GameState.Latency));
          ready = false;
          confirmMsg.enabled = true;
          TitleManager.firstVisit = false;
          GameState.GoToTitle(null, true);
        }
        else
        {
          Debug.Log(string.Format("Avg Deviation is {0} with Latency {1}", avgDeviation, GameState.Latency));
          // A negative average lowers Latency by 0.05 and any other average raises it by 0.05,
          // clamped to the MIN_LATENCY to MAX_LATENCY range.
          if (avgDeviation < 0)
          {
            // Lower the latency a little bit to make it come sooner
            GameState.Latency = GameState.Latency - PERFECT_THRESHOLD;
            if (GameState.Latency < GameState.MIN_LATENCY)
            {
              GameState.Latency = GameState.MIN_LATENCY;
            }
          }
          else
          {
            GameState.Latency = GameState.Latency + PERFECT_THRESHOLD;
            if (GameState.Latency > GameState.MAX_LATENCY)
            {
              GameState.Latency = GameState.MAX_LATENCY;
            }
          }
          Debug.Log(string.Format("Set Latency to {0}", GameState.Latency));
          previousAvgDeviation = avgDeviation;
        }
        // Starts a fresh round of eight presses. This also runs after an accepted round, while the
        // title transition is under way.
        deviations = new float[8];
        beatNumber = 0;
        attempts++;
      }
    }


    if (beatFlash > 0)
    {
      beatFlash -= Time.deltaTime * 4f;
      if (beatFlash < 0)
      {
        beatFlash = 0;
      }
    }
  }

  /// <summary>
  /// Every pop uses the same spot and the player color; only the text and pop type differ.
  /// </summary>
  public void Feedback(FeedbackType feedbackType)
  {
    float FEEDBACK_SIZE = 0.3f;
    switch (feedbackType)
    {
      case FeedbackType.PERFECT:
        new TextPop("Perfect!", new Vector2(5f, 20f), playerColor, 0f, Sound.BeatLength / 4, Sound.BeatLength, FEEDBACK_SIZE, TextPop.PopType.PERFECT);
        break;
      case FeedbackType.GREAT:
        new TextPop("Great!", new Vector2(5f, 20f), playerColor, 0f, Sound.BeatLength / 4, Sound.BeatLength, FEEDBACK_SIZE, TextPop.PopType.GREAT);
        break;
      case FeedbackType.GOOD:
        new TextPop("Good", new Vector2(5f, 20f), playerColor, 0f, Sound.BeatLength / 4, Sound.BeatLength, FEEDBACK_SIZE, TextPop.PopType.GOOD);
        break;
      case FeedbackType.MISS:
        new TextPop("Miss", new Vector2(5f, 20f), playerColor, 0f, Sound.BeatLength / 4, Sound.BeatLength, FEEDBACK_SIZE, TextPop.PopType.MISS);
        break;
      case FeedbackType.WRONG:
        new TextPop("Wrong!", new Vector2(5f, 20f), playerColor, 0f, Sound.BeatLength / 4, Sound.BeatLength, FEEDBACK_SIZE, TextPop.PopType.WRONG);
        break;
    }
  }
}
