/*
 * Runs the game-over menu: it grows the panel open with a tween, then lets the player move a
 * spinning pointer between retry and quit and confirm with Return. Open starts the size tweens,
 * and when the menu tween finishes SetReady shows the pointer and message and sets ready, which
 * gates both the spin and all input. Update drives a small state machine kept in gameOverState.
 * Return on retry restarts the battle. Return on quit either goes to the title or, when GameState
 * reports a new high score, switches to the initials state, where HighScore runs every frame until
 * the initials are confirmed. The retry and quit states have no case in the switch, so input is
 * ignored once either is chosen.
 */
using DG.Tweening;
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameOver : MonoBehaviour {
    public Image menu;
    public Image menuBG;
    public TextMeshProUGUI message;

    public Color gradientColor;

    //pointer
    public Image pointer;
    public Sprite[] pointerSprite;
    private float pointerSpinSpeed;
    private float pointerTimer;
    private int currentPointerSprite;

    private string initials = "AAA";

    public float width;
    public float height;

    public bool ready;

    //high scores
    [Header("High Scores"), Space]
    public TextMeshProUGUI newHighScore;
    public TextMeshProUGUI initialsText;
    public float letterBlinkSpeed;
    private int currentHighScoreLetter;
    private bool blink;
    private float letterBlinkTimer;

    private bool retrySelected = true;

    private int gameOverState = NO_SELECTION_STATE;
    private const int NO_SELECTION_STATE = 0;
    private const int RETRY_STATE = 1;
    private const int HIGH_SCORE_STATE = 2;
    private const int QUIT_STATE = 3;

    private Vector2 retryPosition = new Vector2(-47f, 39f);
    private Vector2 quitPosition = new Vector2(-42f, 19f);

    void Start() {
        menu.rectTransform.sizeDelta = new Vector2(0f, 0f);
        menuBG.rectTransform.sizeDelta = new Vector2(0f, 0f);

        message.enabled = false;
        pointer.enabled = false;

        // Seconds between pointer sprite frames, derived from the music tempo: at 120 BPM this is
        // 120 / 60 / 16 = 0.125 s per frame.
        pointerSpinSpeed = Sound.BPM / 60f / 16f;
        pointerTimer = pointerSpinSpeed;

        ready = false;
    }

    void Update() {
        // The timer is reset to pointerSpinSpeed after each frame, so it stays positive only while
        // that speed is above zero; with a tempo of 0 the pointer would never spin.
        if (ready && pointerTimer > 0f) {
            pointerTimer -= Time.deltaTime;
            if (pointerTimer <= 0f) {
                currentPointerSprite++;
                // Wraps after index 3, so the spin cycles through the first four entries of
                // pointerSprite, and the array needs at least four.
                if (currentPointerSprite > 3) {
                    currentPointerSprite = 0;
                }
                pointer.sprite = pointerSprite[currentPointerSprite];
                pointerTimer = pointerSpinSpeed;
            }
        }
        switch (gameOverState) {
        case NO_SELECTION_STATE:
            if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.DownArrow)) {
                if (ready) {
                    Music.Cursor();
                    retrySelected = !retrySelected;
                    if (retrySelected) {
                        pointer.rectTransform.localPosition = retryPosition;
                    } else {
                        pointer.rectTransform.localPosition = quitPosition;
                    }
                    // Leaves the switch so the same frame does not also test Return.
                    break;
                }
            }

            if (Input.GetKeyDown(KeyCode.Return)) {
                if (ready) {
                    if (retrySelected) {
                        gameOverState = RETRY_STATE;
                        Retry();
                    } else {
                        // Choosing quit with a new high score leads to initials entry first; the
                        // quit itself happens in HighScore once the initials are confirmed.
                        if (GameState.IsNewHighScore) {
                            Debug.Log("New high score!");
                            newHighScore.enabled = true;
                            initialsText.enabled = true;
                            // Seeds the blink countdown, since HighScore only counts down while
                            // the timer is above zero.
                            letterBlinkTimer = letterBlinkSpeed;
                            gameOverState = HIGH_SCORE_STATE;
                        } else {
                            gameOverState = QUIT_STATE;
                            QuitToTitle();
                        }
                    }
                }
            }
            break;
        case HIGH_SCORE_STATE:
            HighScore();
            break;
        }
    }

    /// <summary>
    /// Handles initials entry for one frame. The blink flag flips every letterBlinkSpeed seconds,
    /// and while it is set the letter under the cursor is drawn as a space, so "ABC" with the
    /// cursor at 1 shows "A C". The arrows and Backspace move the cursor, which is clamped to 0..2.
    /// A letter or Space overwrites the slot under the cursor and advances it. Return saves the
    /// initials and quits to the title.
    /// </summary>
    public void HighScore() {
        if (letterBlinkTimer > 0f) {
            letterBlinkTimer -= Time.deltaTime;
            if (letterBlinkTimer <= 0f) {
                blink = !blink;
                letterBlinkTimer = letterBlinkSpeed;
            }
        }
        //letter selecting
        if (!blink) {
            initialsText.text = initials;
        } else {
            initialsText.text = string.Empty;
            char[] initialBuffer = initials.ToCharArray();
            for (int i = 0; i < 3; i++) {
                if (i == currentHighScoreLetter)
                    initialsText.text += " ";
                else
                    initialsText.text += initialBuffer[i];
            }
        }

        // Commits whatever the initials currently hold, which is "AAA" if nothing was typed.
        if (Input.GetKeyDown(KeyCode.Return)) {
            initialsText.text = initials;
            GameState.AddNewHighScore(initials);
            gameOverState = QUIT_STATE;
            QuitToTitle();
        } else if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.Backspace)) {
            Music.Cursor();
            currentHighScoreLetter--;
            if (currentHighScoreLetter < 0) {
                currentHighScoreLetter = 0;
            }
        } else if (Input.GetKeyDown(KeyCode.RightArrow)) {
            Music.Cursor();
            currentHighScoreLetter++;
            if (currentHighScoreLetter > 2) {
                currentHighScoreLetter = 2;
            }
        } else {
            // '.' marks that no usable key was pressed, because only single-letter KeyCode names
            // and Space can set keyChar. If several qualifying keys go down in the same frame, the
            // last one in enumeration order wins.
            char keyChar = '.';
            foreach (KeyCode value in Enum.GetValues(typeof(KeyCode))) {
                if (Input.GetKeyDown(value)) {
                    if (value.ToString() != null) {
                        if (Regex.IsMatch(value.ToString(), "^[a-zA-Z]$") || value == KeyCode.Space) {
                            keyChar = value == KeyCode.Space ? ' ' : value.ToString()[0];
                        }
                    }
                }
            }
            if (keyChar != '.') {
                Music.Selection();
                initialsText.text = string.Empty;
                // Rebuilds the three letters with the new character in the cursor slot, then
                // copies the result back into initials. With the cursor advancing and clamped at
                // 2, typing fills the slots from left to right, and extra letters keep overwriting
                // the last slot.
                char[] initialBuffer = initials.ToCharArray();
                for (int i = 0; i < 3; i++) {
                    if (i == currentHighScoreLetter) {
                        initialsText.text += keyChar;
                    }
                    else {
                        initialsText.text += initialBuffer[i];
                    }
                }
                initials = initialsText.text;

                currentHighScoreLetter++;
                if (currentHighScoreLetter > 2) {
                    currentHighScoreLetter = 2;
                }
            }
        }
    }

    public void Open() {
        var sequence = DOTween.Sequence();
        // Only the menu tween belongs to the sequence, so SetReady waits for the menu alone. The
        // background tween runs alongside it for the same 0.2 s, ending 10 units narrower and 5
        // shorter.
        sequence.Append(menu.rectTransform.DOSizeDelta(new Vector2(width, height), 0.2f));
        sequence.OnComplete(SetReady);
        menuBG.rectTransform.DOSizeDelta(new Vector2(width-10f, height-5f), 0.2f);
    }

    void SetReady() {
        pointer.enabled = true;
        message.enabled = true;
        ready = true;
    }

    /// <summary>
    /// Shuts down both fighters before going back to the battle intro.
    /// </summary>
    public void Retry() {
        GameState.PlayerOne.ShutDown();
        GameState.PlayerTwo.ShutDown();
        Music.Confirm();
        GameState.GoToBattleIntro(null);
    }

    public void QuitToTitle() {
        // A quit reached at match 5 or later sets the bLoseFinal flag on GameState. Unlike Retry,
        // only PlayerOne is shut down before returning to the title.
        if (GameState.MatchNumber >= 5)
            GameState.bLoseFinal = true;
        GameState.PlayerOne.ShutDown();
        Music.Cancel();
        TitleManager.firstVisit = false; //skip visual volume warning on return to title screen
        GameState.GoToTitle(null, true);
    }
}
