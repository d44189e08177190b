/*
 * Spawns a short-lived text label on a shared canvas and animates it with a DOTween sequence: it
 * grows in from zero width, overshoots, settles, holds, fades out, then destroys itself. SetCanvas
 * must run before any pop is built; until then the constructor returns at once and nothing is
 * created. STANDARD pops load one prefab and apply the given color and maxScale. Every other type
 * loads a prefab chosen by its type from a folder that depends on GameState.OpenDyslexic, keeps
 * the prefab's color, and settles at scale 1.
 */
using UnityEngine;
using DG;
using DG.Tweening;
using TMPro;

public class TextPop
{
  private int fontIndex;
  private string text;
  private Vector2 position;
  private Color color;
  private float time;
  private float introDuration;
  private float outroDuration;
  private float totalDuration;
  private float maxScale;
  /// <summary>
  /// Shared by every instance and null until SetCanvas is called.
  /// </summary>
  private static Canvas popCanvas = null;
  public GameObject textPop;

  public enum PopType
  {
    STANDARD,
    PERFECT,
    GREAT,
    GOOD,
    MISS,
    WRONG,
    P1WIN,
    P2WIN,
    READY,
    COMBO,
    BLOCKED,
    FEEDBACK_GREEN,
    FEEDBACK_RED,
  };

  private string folder = "UI";

  public TextPop(string initialText, Vector2 initialPosition, Color initialColor,
    float initialIntroDuration, float initialOutroDuration, float initialTotalDuration,
    float initialMaxScale, PopType type = PopType.STANDARD)
  {
    // With no canvas, all fields keep their defaults and textPop stays null.
    if (popCanvas == null) return;

    // The folder matters only for feedback pops; MakeTextPop always loads from "UI".
    if (GameState.OpenDyslexic) folder = "OD";
    else folder = "UI";

    fontIndex = 0;

    text = initialText;
    position = initialPosition;
    color = initialColor;
    time = 0f;
    introDuration = initialIntroDuration;
    outroDuration = initialOutroDuration;
    totalDuration = initialTotalDuration;
    maxScale = initialMaxScale;

    // Color and maxScale are applied only on the STANDARD path.
    if (type == PopType.STANDARD) MakeTextPop();
    else MakeFeedbackPop(type);
  }

  /// <summary>
  /// Affects pops made after the call; existing pops keep the parent they were created under.
  /// </summary>
  public static void SetCanvas(Canvas parent)
  {
    popCanvas = parent;
  }

  /// <summary>
  /// Passed to OnComplete, so it runs once the fade has finished.
  /// </summary>
  public void RemoveText()
  {
    Object.Destroy(textPop.gameObject);
  }

  /// <summary>
  /// Maps the type to a prefab name under folder; WRONG reuses the MissPop prefab.
  /// </summary>
  public void MakeFeedbackPop(PopType type)
  {
    switch (type)
    {
      case PopType.GOOD:
        textPop = Object.Instantiate(Resources.Load<GameObject>(folder + "/GoodPop"), popCanvas.transform);
        break;
      case PopType.GREAT:
        textPop = Object.Instantiate(Resources.Load<GameObject>(folder + "/GreatPop"), popCanvas.transform);
        break;
      case PopType.PERFECT:
        textPop = Object.Instantiate(Resources.Load<GameObject>(folder + "/PerfectPop"), popCanvas.transform);
        break;
      case PopType.MISS:
        textPop = Object.Instantiate(Resources.Load<GameObject>(folder + "/MissPop"), popCanvas.transform);
        break;
      case PopType.WRONG:
        textPop = Object.Instantiate(Resources.Load<GameObject>(folder + "/MissPop"), popCanvas.transform);
        break;
      case PopType.P1WIN:
        textPop = Object.Instantiate(Resources.Load<GameObject>(folder + "/P1WinPop"), popCanvas.transform);
        break;
      case PopType.P2WIN:
        textPop = Object.Instantiate(Resources.Load<GameObject>(folder + "/P2WinPop"), popCanvas.transform);
        break;
      case PopType.READY:
        textPop = Object.Instantiate(Resources.Load<GameObject>(folder + "/ReadyPop"), popCanvas.transform);
        break;
      case PopType.COMBO:
        textPop = Object.Instantiate(Resources.Load<GameObject>(folder + "/ComboPop"), popCanvas.transform);
        break;
      case PopType.BLOCKED:
        textPop = Object.Instantiate(Resources.Load<GameObject>(folder + "/BlockPop"), popCanvas.transform);
        break;
      case PopType.FEEDBACK_GREEN:
        textPop = Object.Instantiate(Resources.Load<GameObject>(folder + "/GreenPop"), popCanvas.transform);
        break;
      case PopType.FEEDBACK_RED:
        textPop = Object.Instantiate(Resources.Load<GameObject>(folder + "/RedPop"), popCanvas.transform);
        break;
    }

    // X scale 0 makes the label start collapsed sideways, so the first DOScale visibly stretches
    // it open.
    textPop.GetComponent<TextMeshProUGUI>().rectTransform.localScale = new Vector3(0, 1, 1);
    textPop.GetComponent<TextMeshProUGUI>().text = text;
    textPop.GetComponent<TextMeshProUGUI>().rectTransform.localPosition = position;

    Sequence anim = DOTween.Sequence();
    // With introDuration 0.4, it grows to 1.5 over 0.2 s, shrinks to 1 over 0.1 s, then tweens to
    // the same scale for 0.4 s, which works as a hold.
    anim.Append(textPop.GetComponent<TextMeshProUGUI>().rectTransform.DOScale(1.5f, introDuration * 0.5f));
    anim.Append(textPop.GetComponent<TextMeshProUGUI>().rectTransform.DOScale(1.0f, introDuration * 0.25f));
    anim.Append(textPop.GetComponent<TextMeshProUGUI>().rectTransform.DOScale(1.0f, introDuration));
    // The intro steps take 1.75 times introDuration; the wait fills the rest, so with total 2,
    // intro 0.4 and outro 0.5 it waits 0.8 s and the whole run takes totalDuration.
    anim.AppendInterval(totalDuration - introDuration * 1.75f - outroDuration);
    // Fades the text alpha to 0, then OnComplete destroys the object.
    anim.Append(textPop.GetComponent<TextMeshProUGUI>().DOFade(0.0f, outroDuration));
    anim.OnComplete(RemoveText);
  }

  /// <summary>
  /// Builds the STANDARD pop from the fixed UI/TextPop prefab and tints it with color.
  /// </summary>
  public void MakeTextPop()
  {
    textPop = Object.Instantiate(Resources.Load<GameObject>("UI/TextPop"), popCanvas.transform);
    textPop.GetComponent<TextMeshProUGUI>().rectTransform.localScale = new Vector3(0, 1, 1);
    textPop.GetComponent<TextMeshProUGUI>().text = text;
    textPop.GetComponent<TextMeshProUGUI>().rectTransform.localPosition = position;
    textPop.GetComponent<TextMeshProUGUI>().color = color;

    Sequence anim = DOTween.Sequence();
    // Scale targets are relative to maxScale; with maxScale 2 it peaks at 3 and settles at 2.
    anim.Append(textPop.GetComponent<TextMeshProUGUI>().rectTransform.DOScale(maxScale * 1.5f, introDuration * 0.5f));
    anim.Append(textPop.GetComponent<TextMeshProUGUI>().rectTransform.DOScale(maxScale, introDuration * 0.25f));
    anim.Append(textPop.GetComponent<TextMeshProUGUI>().rectTransform.DOScale(maxScale, introDuration));
    // Uses the same wait formula as MakeFeedbackPop, so the sequence as a whole lasts
    // totalDuration.
    anim.AppendInterval(totalDuration - introDuration * 1.75f - outroDuration);
    anim.Append(textPop.GetComponent<TextMeshProUGUI>().DOFade(0.0f, outroDuration));
    anim.OnComplete(RemoveText);
  }
}
