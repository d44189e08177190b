using UnityEngine;
using DG.Tweening;

/**
 * Manages FadeIn() and FadeOut() of a CanvasGroup - UI canvas, Sprite or Image
 * 
 * Pass in a time and onComplete (the callback for the tweens complition). Say you want to fade in a
 * black overlay image, then start a tween to a new scene, you could use an onComplete method to start the tween.
 */

public class Fade : MonoBehaviour {

    static Fade mInstance;
    /// <summary>
    /// Lazily spawns the "UI/Fade" prefab once and keeps it across scene loads.
    /// </summary>
    static Fade instance {
        get {
            if (mInstance == null) {
                mInstance = Instantiate(Resources.Load<Fade>("UI/Fade"));
                DontDestroyOnLoad(mInstance.gameObject);
            }
            return mInstance;
        }
    }

    [SerializeField]
    CanvasGroup fadeGroup;

    /// <summary>
    /// "Clears" a the black UI image through alpha tweening. It can be passed an onComplete callback.
    /// </summary>
    public static void FadeIn (float time = 0.5f, bool reset = false, System.Action onComplete = null) {
        // Completes any running fade first, so its callback fires and its alpha lands at its end
        // value. Activation comes after, because a completed FadeIn deactivates the group.
        DOTween.Kill (instance.fadeGroup, true);
        instance.fadeGroup.gameObject.SetActive (true);
        // Without reset, the fade starts from wherever the killed tween finished.
        if (reset)
            instance.fadeGroup.alpha = 1f;
        instance.fadeGroup.DOFade (0f, time).OnComplete (delegate {
            instance.fadeGroup.gameObject.SetActive(false);
            if (onComplete != null)
                onComplete();
        });
    }


    /// <summary>
    /// "Blackens" the UI image through alpha tweening. It can be passed an onComplete callback.
    /// </summary>
    public static void FadeOut (float time = 0.5f, bool reset = false, System.Action onComplete = null) {
        DOTween.Kill (instance.fadeGroup, true);
        instance.fadeGroup.gameObject.SetActive (true);
        if (reset)
            instance.fadeGroup.alpha = 0f;
        // The group stays active at full alpha, covering the screen until a FadeIn.
        instance.fadeGroup.DOFade (1f, time).OnComplete (delegate {
            if (onComplete != null)
                onComplete();
        });
    }
}
