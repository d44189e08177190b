/*
 * Shows tutorial messages in a panel whose frame and background grow from zero size with DOTween
 * and shrink back when closed. OpenTutorialWindow picks a message by index and reveals the text,
 * portrait and name only after the frame's grow tween completes, then sets isOpen; while the panel
 * is open, Update closes it when Return is pressed. Closing hides the contents at once and sets
 * terminated only when the shrink completes; other code can poll this through Terminated and clear
 * it with ResetTutorialWindow.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutorialWindow : MonoBehaviour {
    public Image frame;
    public Image background;
    public Image portrait;

    public TextMeshProUGUI dietrichName;
    public TextMeshProUGUI tutorialText;

    public string[] tutorialStrings;
    /// <summary>
    /// Cached in Start from tutorialStrings, so entries added later are not reachable by index.
    /// </summary>
    int maxStrings;

    bool isOpen;
    bool terminated;

    // Use this for initialization
    void Start() {
        tutorialText.enabled = false;
        portrait.enabled = false;
        dietrichName.enabled = false;

        maxStrings = tutorialStrings.Length;

        background.rectTransform.sizeDelta = new Vector2(0, 0);
        frame.rectTransform.sizeDelta = new Vector2(0, 0);
    }

    // Update is called once per frame
    void Update() {
        if (IsOpen && Input.GetKeyDown(KeyCode.Return)) {
            CloseTutorialWindow();
        }
    }

    public void OpenTutorialWindow(int index) {
        terminated = false;
        // The background tween runs in parallel and is 2 units smaller in each dimension; the text
        // appears only after the frame tween finishes.
        frame.rectTransform.DOSizeDelta(new Vector2(500, 168), 0.4f).OnComplete(() => {
            if (index < maxStrings && index > -1) {
                tutorialText.text = tutorialStrings[index];
            }
            else {
                tutorialText.text = index.ToString() + " is outside the bounds of the array!  wtf!";
            }
            tutorialText.enabled = true;
            portrait.enabled = true;
            dietrichName.enabled = true;
            isOpen = true;
        });
        background.rectTransform.DOSizeDelta(new Vector2(498, 166), 0.4f);

    }

    public void SetTutorialText(int index) {
        Music.Cursor();
        if (index < maxStrings && index > -1) {
            tutorialText.text = tutorialStrings[index];
        }
    }

    public void CloseTutorialWindow() {
        Music.Cursor();
        tutorialText.enabled = false;
        portrait.enabled = false;
        dietrichName.enabled = false;

        frame.rectTransform.DOSizeDelta(new Vector2(0, 0), 0.4f).OnComplete(() => {
            isOpen = false;
            terminated = true;
        });
        background.rectTransform.DOSizeDelta(new Vector2(0, 0), 0.4f);
    }

    public bool IsOpen {
        get { return isOpen; }
    }

    public bool Terminated {
        get { return terminated; }
        set { terminated = value; }
    }

    public void ResetTutorialWindow() {
        terminated = false;
        isOpen = false;
    }
}
