/*
 * Runs the ending scene: it picks an epilogue image, a row of lines from endStrings and a set of
 * portraits from the first player's fighter type (or the debug fields), then reacts to named
 * markers raised through Music events. The markers drive narration fades, two dialogue boxes,
 * Serghei's flashing shutter shades, credits slides and a scrolling high-score table. Awake
 * subscribes the handlers that fit the fighter type, and OnDestroy removes them. The handlers
 * share currentEpilogueText, an index into the chosen row that several markers move forward.
 * Pressing Enter at any time leaves for the title screen or the gallery.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class Credits : MonoBehaviour {
    /// <summary>
    /// Index into creditsSlide. CreditsOut moves it forward at once; the Credits marker moves it
    /// only after a crossfade finishes.
    /// </summary>
    private int currentSlide;
    [Space]
    [Header("Credits")]
    public CanvasGroup[] creditsSlide;
    [Space]
    [Header("Epilogue")]
    public TextMeshProUGUI epilogueText;
    /// <summary>
    /// Fade-in, hold and fade-out times in seconds for narration lines. With the defaults, each
    /// line in ShowNextEpilogueString takes 1 + 3 + 1 = 5 seconds.
    /// </summary>
    public float textFadeupTime = 1f;
    public float textFadeoutTime = 1f;
    public float textduration = 3f;
    public TextMeshProUGUI theEndText;
    /// <summary>
    /// Each row is picked with (int)epilogueType, so the row order must follow the FighterType enum
    /// values. In each row, the first line is narration and the later lines are fed one by one to
    /// the dialogue boxes by the Advance, Refresh and Open markers.
    /// </summary>
    private string[][] endStrings = {
        new string[] {
            "BUNNY: \"With B. STAG defeated and Wally's memory at peace, I was finally able to return to my life as an ordinary high schooler.\"",
            "I saved the world just like Fumi-kun did!",
            "...But I was thinking, how can anything I do from now on be as amazing as that? It's all downhill from here isn't it?",
            "Good grief.",
            "Things only stay good for a little bit, and then it's like...here we go again.",
            "But you have to take it as it comes, you know?  It's like a yin and yang kind of thing."
        }, 
        new string[] {
            "Fulana used the Philosopher's Burn to make all men submissive to her will.",
            "She brought the world to heel under a BDSM matriarchy and made not reciprocating oral sex a crime punishable by death.",
            "Her diabolical misandry lead to a thousand years of sexy darkness."
        },
        new string[] {
            "SERGHEI: \"Unshackled from chains of wage labor, I was able to be taking Philosopher's Burn! I was able to use its energy to give time machine in which I arrived four years ago enough power for one last trip.\"",
            "Ce mai faceti, losers!",
            "Serghei!",
            "Back for a rematch, huh?  Prepare yourself!",
            "Calm your gato tits, Dietrich. I am giving no shits about you today.",
            "What ...are you driving?",
            "It is my little time traveling Yugo.  It's <i>sexy</i>. It is like in decadent capitalist movie, Back to the Past!",
            "You really want to go back to the 1960s? You'd have to wait decades before you'd be able to hear your favorite music again!",
            "Little girl, in my country we have saying:",
            "Home is where the heart is.",
            "Do you think we'll ever see each other again?",
            "Only time...",
            "...Will tell!",
            "<i>Ugh...Oh my God...</i>"
        },
        new string[] {
            "BUNNY: \"After dealing the finishing blow to B. STAG's sense of self worth, Tatsufumi seized the philosopher's burn and destroyed it, ensuring that the world would never again live in fear of its shade.  Our quest complete, we returned to our lives as ordinary high schoolers.\"",
            "Looks like Fumi-kun saved the world again!",
            "Good grief.",
            "Things only stay good for a little bit, and then it's like...here we go again.",
            "...!",
            "But you have to take it as it comes, you know?  It's like a yin and yang kind of thing."
        },
        new string[] {
            "DIETRICH: \"After defeating B. STAG, I was finally able to lay hands on the Philosopher's Burn!\"",
            "You did it!",
            "Yes.  Now let's destroy it...together.",
            "Yeah!",
            "Wait, where do you think you're going!",
            "I still have much to atone for.",
            "I will walk the earth until my soul is cleansed.",
            "Oh no, don't do that!  I'll miss you!",
            "I am no one worth missing.",
            "Nooo, come on man, we is tight!  You're my homeboy!",
            "I...I've never been anyone's homeboy before.",
            "Come with me, dogg, you can crash on my couch!"
        },
        new string[] {
            "B. STAG ran for president and used the Philosopher's Burn in the debates to immolate the opposition",
            "Having destroyed any possible opponents, he then named himself God-Emperor of the United States and began his reign of terror.",
            "He also turned into a giant sandworm, but nobody was able to tell the difference."
        }
    };

    /// <summary>
    /// Awake assigns one of these to endImg by fighter type; Tatsufumi and Bunny share one image.
    /// </summary>
    public Sprite badEnd;
    public Sprite dietrichend;
    public Sprite fumibunnyEnd;
    public Sprite sergheiEnd;
    public Sprite fulanaEnd;
    public Image endImg;

    /// <summary>
    /// Read only when GameState.PlayerOne is null, so the scene can be tried without a finished
    /// run.
    /// </summary>
    public bool debug;
    public Fighter.FighterType debugType;
    public bool debugAlt;

    [Space]
    [Header("Cutscenes")]
    public Image[] dialogue;
    public Image[] dialogueGradient;
    public TextMeshProUGUI[] dialogueName;
    public TextMeshProUGUI[] dialogueText;
    public Image[] dialoguePortrait;


    [Space]
    [Header("Shutter Shades")]
    public Image shutterShades;
    /// <summary>
    /// Slot 0 goes with the normal costume and slot 1 with the alt costume when the ShutterShades
    /// marker fires.
    /// </summary>
    public Sprite[] shutterSprite;
    /// <summary>
    /// Update cycles through indices 0 to 3, so this needs at least four colours.
    /// </summary>
    public Color[] shutterColor;
    /// <summary>
    /// Seconds between colour changes. If it is zero or below, the timer never counts down and the
    /// colour stays at its first value.
    /// </summary>
    public float shutterFlashSpeed;
    /// <summary>
    /// Started in Awake for Serghei, so the colours cycle even before the shades are shown.
    /// </summary>
    float shutterFlashTimer;
    /// <summary>
    /// True from the ShutterShades marker until EndShutterShades. OpenDialogue reads it so that
    /// reopening box 0 shows the shades again.
    /// </summary>
    bool bShutterShades;

    int currentShutterColor;

    [Space]
    [Header("Cutscene Sprites")]
    public Sprite[] bunnyCutscenePortraits;
    public Sprite[] altBunnyCutscenePortraits;
    public Sprite[] fumiCutscenePortraits;
    public Sprite[] altFumiCutscenePortraits;
    public Sprite[] dietrichCutscenePortraits;
    public Sprite[] altDietrichCutscenePortraits;
    public Sprite[] sergheiCutscenePortraits;
    public Sprite[] altSergheiCutscenePortraits;

    /// <summary>
    /// Set once in Awake. INVALID means no player and no debug, and then no cutscene handlers are
    /// subscribed.
    /// </summary>
    Fighter.FighterType epilogueType;
    bool alt;
    /// <summary>
    /// Length of the chosen endStrings row. ShowNextEpilogueString uses it to tell the last line
    /// from the closing image.
    /// </summary>
    int maxEpilogueStrings;
    int currentEpilogueText;
    [Space]
    [Header("High Score Table")]
    public CanvasGroup highScoreCanvas;
    public RectTransform allScores;
    /// <summary>
    /// FillHighScoreTable loops over scoreText.Length, so GameState.HighScores and scoreSprites
    /// need at least that many entries.
    /// </summary>
    public TextMeshProUGUI[] scoreText;
    public Image[] scoreSprites;
    /// <summary>
    /// Indexed by (int)fighter, so the order must match the FighterType enum.
    /// </summary>
    public Sprite[] littlePortraits;
    public Sprite[] littleAltPortraits;
    bool transition;
    /// <summary>
    /// GameState.Load runs first so that FillHighScoreTable at the end reads loaded scores. Text
    /// and image start black, and the DOColor tweens later bring them up to white.
    /// </summary>
    private void Awake() {
        GameState.Load();
        epilogueText.color = Color.black;
        endImg.color = Color.black;
        theEndText.color = Color.black;
        theEndText.enabled = false;
        // Both dialogue boxes start collapsed to zero size; OpenDialogue grows them to 500 by 168.
        dialogue[0].rectTransform.sizeDelta = new Vector2(0, 0);
        dialogueGradient[0].rectTransform.sizeDelta = new Vector2(0, 0);
        dialogueName[0].enabled = false;
        dialogueText[0].enabled = false;
        dialoguePortrait[0].enabled = false;
        shutterShades.enabled = false;

        dialogue[1].rectTransform.sizeDelta = new Vector2(0, 0);
        dialogueGradient[1].rectTransform.sizeDelta = new Vector2(0, 0);
        dialogueName[1].enabled = false;
        dialogueText[1].enabled = false;
        dialoguePortrait[1].enabled = false;

        // A real player takes precedence over the debug fields.
        if (GameState.PlayerOne != null) {
            epilogueType = GameState.PlayerOne.Type;
            alt = GameState.PlayerOne.AltCostume;
        }
        else if (debug) {
            epilogueType = debugType;
            alt = debugAlt;
        }
        else {
            epilogueType = Fighter.FighterType.INVALID;
        }

        // For INVALID, or any type not listed, endImg keeps the sprite it already had.
        if (epilogueType == Fighter.FighterType.STAG) {
            endImg.sprite = badEnd;
        }
        else if (epilogueType == Fighter.FighterType.TATSUFUMI ||
            epilogueType == Fighter.FighterType.BUNNY) {
            endImg.sprite = fumibunnyEnd;
        }
        else if (epilogueType == Fighter.FighterType.DTRICK) {
            endImg.sprite = dietrichend;
        }
        else if (epilogueType == Fighter.FighterType.SERGHEI) {
            endImg.sprite = sergheiEnd;
            // Only Serghei's ending starts the flash timer, matching the fighter check in Update.
            shutterFlashTimer = shutterFlashSpeed;
        }
        else if (epilogueType == Fighter.FighterType.FULANA) {
            endImg.sprite = fulanaEnd;
        }

        if (epilogueType != Fighter.FighterType.INVALID) {
            // Skipped for INVALID, which has no row to measure.
            maxEpilogueStrings = endStrings[(int)epilogueType].Length;
        }

        // Stag and Fulana get timed narration through onEpilogue as well as cutscene markers;
        // other valid types get only cutscene markers. Credits markers are handled for every type.
        if (epilogueType == Fighter.FighterType.STAG ||
            epilogueType == Fighter.FighterType.FULANA) {
            Music.onEpilogue += ShowNextEpilogueString;
            Music.onCutscene += Music_onCutscene;
        }
        else if (epilogueType != Fighter.FighterType.INVALID) {
            Music.onCutscene += Music_onCutscene;
        }

        Music.onCredits += ShowNextCreditsSlide;

        foreach (CanvasGroup slide in creditsSlide) {
            slide.alpha = 0;
        }

        // Parks the score list 500 units down; ScrollHighScoreTable later moves it up to 380.
        allScores.localPosition = new Vector2(0f, -500f);

        FillHighScoreTable();
    }

    /// <summary>
    /// Dispatches one cutscene marker by exact string match; unknown markers do nothing. Portrait
    /// markers only swap sprites, while Open, Advance, Refresh and Close work on
    /// currentEpilogueText and the box contents.
    /// </summary>
    private void Music_onCutscene(string marker) {
        Debug.Log("Music_onCutscene(" + marker + ")");
        if(marker == "1Neutral") {
            if (epilogueType == Fighter.FighterType.BUNNY) {
                if (!alt) {
                    dialoguePortrait[0].sprite = bunnyCutscenePortraits[0];
                }
                else {
                    dialoguePortrait[0].sprite = altBunnyCutscenePortraits[0];
                }
            }
            else if (epilogueType == Fighter.FighterType.TATSUFUMI) {
                if (!alt) {
                    dialoguePortrait[0].sprite = fumiCutscenePortraits[0];
                }
                else {
                    dialoguePortrait[0].sprite = altFumiCutscenePortraits[0];
                }
            }
            else if (epilogueType == Fighter.FighterType.DTRICK) {
                if (!alt) {
                    dialoguePortrait[0].sprite = dietrichCutscenePortraits[0];
                }
                else {
                    dialoguePortrait[0].sprite = altDietrichCutscenePortraits[0];
                }
            }
            else if (epilogueType == Fighter.FighterType.SERGHEI) {
                if (!alt) {
                    dialoguePortrait[0].sprite = sergheiCutscenePortraits[0];
                }
                else {
                    dialoguePortrait[0].sprite = altSergheiCutscenePortraits[0];
                }
            }

        }
        else if (marker == "2Neutral") {
            if (epilogueType == Fighter.FighterType.BUNNY) {
                dialoguePortrait[1].sprite = fumiCutscenePortraits[1];
            }
            else if (epilogueType == Fighter.FighterType.TATSUFUMI) {
                dialoguePortrait[1].sprite = bunnyCutscenePortraits[4];
            }
            else if (epilogueType == Fighter.FighterType.DTRICK) {
                dialoguePortrait[1].sprite = fumiCutscenePortraits[1];
            }
            else if (epilogueType == Fighter.FighterType.SERGHEI) {
                dialoguePortrait[1].sprite = bunnyCutscenePortraits[4];
            }
        }
        else if (marker == "1Sad") {
            if (epilogueType == Fighter.FighterType.BUNNY) {
                if (!alt) {
                    dialoguePortrait[0].sprite = bunnyCutscenePortraits[2];
                }
                else {
                    dialoguePortrait[0].sprite = altBunnyCutscenePortraits[2];
                }
            }
            else if (epilogueType == Fighter.FighterType.DTRICK) {
                if (!alt) {
                    dialoguePortrait[0].sprite = dietrichCutscenePortraits[1];
                }
                else {
                    dialoguePortrait[0].sprite = altDietrichCutscenePortraits[1];
                }
            }
            else if (epilogueType == Fighter.FighterType.SERGHEI) {
                if (!alt) {
                    dialoguePortrait[0].sprite = sergheiCutscenePortraits[1];
                }
                else {
                    dialoguePortrait[0].sprite = altSergheiCutscenePortraits[1];
                }
            }
        }
        else if (marker == "2Sad") {
            if (epilogueType == Fighter.FighterType.TATSUFUMI) {
                dialoguePortrait[1].sprite = bunnyCutscenePortraits[2];
            }
            else if (epilogueType == Fighter.FighterType.DTRICK) {
                dialoguePortrait[1].sprite = fumiCutscenePortraits[4];
            }
            else if (epilogueType == Fighter.FighterType.SERGHEI) {
                dialoguePortrait[1].sprite = dietrichCutscenePortraits[4];
            }
        }
        else if (marker == "Surprise") {
            if (epilogueType == Fighter.FighterType.TATSUFUMI ||
                epilogueType == Fighter.FighterType.SERGHEI) {
                Debug.Log("Show Bunny's surprised portrait");
                dialogueName[1].text = "Bunny";
                dialoguePortrait[1].sprite = bunnyCutscenePortraits[3];
            }
            else if (epilogueType == Fighter.FighterType.DTRICK) {
                if (!alt) {
                    dialoguePortrait[0].sprite = dietrichCutscenePortraits[2];
                }
                else {
                    dialoguePortrait[0].sprite = altDietrichCutscenePortraits[2];
                }
            }
        }
        else if (marker == "Dietrich") {
            if (epilogueType == Fighter.FighterType.SERGHEI) {
                dialogueName[1].text = "Dietrich";
                dialoguePortrait[1].sprite = dietrichCutscenePortraits[3];
            }
        }
        else if (marker == "Bunny") {
            if (epilogueType == Fighter.FighterType.SERGHEI) {
                dialogueName[1].text = "Bunny";
                dialoguePortrait[1].sprite = bunnyCutscenePortraits[4];
            }
        }
        else if (marker == "NarrationStart") {
            currentEpilogueText = 0;
            epilogueText.text = endStrings[(int)epilogueType][currentEpilogueText];
            var dialogueFadeIn = DOTween.Sequence();
            dialogueFadeIn.Append(epilogueText.DOColor(Color.white,textFadeupTime));
        }
        else if (marker == "NarrationEnd") {
            currentEpilogueText++;
            var dialogueFadeOut = DOTween.Sequence();
            dialogueFadeOut.Append(epilogueText.DOColor(Color.black, textFadeoutTime));
        }
        else if (marker == "1Open") {
            dialogueName[0].text = Fighter.FIGHTER_NAME[(int)epilogueType];
            OpenDialogue(0);
        }
        else if (marker == "1Advance") {
            currentEpilogueText++;
            if (currentEpilogueText < endStrings[(int)epilogueType].Length) {
                dialogueText[0].text = endStrings[(int)epilogueType][currentEpilogueText];
            }
            else {
                Debug.Log(string.Format("Current epilogue line is {0} but there are only {1} indices!",
                    currentEpilogueText, endStrings[(int)epilogueType].Length));
            }
        }
        else if (marker == "2Advance") {
            currentEpilogueText++;
            if (currentEpilogueText < endStrings[(int)epilogueType].Length) {
                dialogueText[1].text = endStrings[(int)epilogueType][currentEpilogueText];
            }
            else {
                Debug.Log(string.Format("Current epilogue line is {0} but there are only {1} indices!",
                    currentEpilogueText, endStrings[(int)epilogueType].Length));
            }
        }
        else if (marker == "1Refresh") {
            if (currentEpilogueText < endStrings[(int)epilogueType].Length) {
                dialogueText[0].text = endStrings[(int)epilogueType][currentEpilogueText];
            }
            else {
                Debug.Log(string.Format("Current epilogue line is {0} but there are only {1} indices!",
                    currentEpilogueText, endStrings[(int)epilogueType].Length));
            }
        }
        else if (marker == "2Refresh") {
            if (currentEpilogueText < endStrings[(int)epilogueType].Length) {
                dialogueText[1].text = endStrings[(int)epilogueType][currentEpilogueText];
            }
            else {
                Debug.Log(string.Format("Current epilogue line is {0} but there are only {1} indices!",
                    currentEpilogueText, endStrings[(int)epilogueType].Length));
            }
        }
        else if (marker == "2Open") {
            if (epilogueType == Fighter.FighterType.BUNNY) {
                dialogueName[1].text = "Tatsufumi";
            }
            else if (epilogueType == Fighter.FighterType.TATSUFUMI) {
                dialogueName[1].text = "Bunny";
            }
            else if (epilogueType == Fighter.FighterType.DTRICK) {
                dialogueName[1].text = "Tatsufumi";
            }
            OpenDialogue(1);
        }
        else if (marker == "1Close") {
            CloseDialogue(0);
        }
        else if (marker == "2Close") {
            CloseDialogue(1);
        }
        else if (marker == "EndImg") {
            theEndText.enabled = true;
            epilogueText.enabled = false;
            var FadeIn = DOTween.Sequence();
            FadeIn.Append(endImg.DOColor(Color.white, 2f));
            FadeIn.Append(theEndText.DOColor(Color.white, 1f));
        }

        else if (marker == "FadeEnd") {
            endImg.DOColor(Color.black, 1f);
            theEndText.DOColor(Color.black, 1f);
        }
        else if (marker == "ShutterShades") {
            Debug.Log("enable ShutterShades");
            bShutterShades = true;
            shutterShades.color = shutterColor[0];
            shutterFlashTimer = shutterFlashSpeed;
            shutterShades.enabled = true;

            if (!alt) {
                dialoguePortrait[0].sprite = sergheiCutscenePortraits[2];
                shutterShades.sprite = shutterSprite[0];
            }
            else {
                dialoguePortrait[0].sprite = altSergheiCutscenePortraits[2];
                shutterShades.sprite = shutterSprite[1];
            }
        }
        else if(marker == "EndShutterShades") {
            if(epilogueType == Fighter.FighterType.SERGHEI && bShutterShades) {
                bShutterShades = false;
                shutterShades.enabled = false;
            }
        }
    }

    /// <summary>
    /// Fills the box with the current line without advancing the index, grows the box over 0.4
    /// seconds, and reveals the name, text and portrait only once it has finished growing. The
    /// gradient grows alongside it to a size 4 units smaller in each direction. Shutter shades
    /// reappear only for Serghei's own box while active; opening box 1 hides them.
    /// </summary>
    private void OpenDialogue(int index) {
        Debug.Log("Current epilogue text: " + currentEpilogueText);
        if (currentEpilogueText < endStrings[(int)epilogueType].Length) {
            Debug.Log(endStrings[(int)epilogueType][currentEpilogueText]);
            dialogueText[index].text = endStrings[(int)epilogueType][currentEpilogueText];
        }
        else {
            Debug.Log(string.Format("Current epilogue line is {0} but there are only {1} indices!",
                currentEpilogueText, endStrings[(int)epilogueType].Length));
        } 
        var FamitsuDialogueOpen = DOTween.Sequence();
        FamitsuDialogueOpen.Append(dialogue[index].rectTransform.DOSizeDelta(new Vector2(500f, 168f), .4f, false));
        FamitsuDialogueOpen.OnComplete(() => {
            dialogueName[index].enabled = true;
            dialogueText[index].enabled = true;
            dialoguePortrait[index].enabled = true;

            if(index == 0 && epilogueType == Fighter.FighterType.SERGHEI && bShutterShades) {
                shutterShades.enabled = true;
            }
            else {
                shutterShades.enabled = false;
            }
        });
        dialogueGradient[index].rectTransform.DOSizeDelta(new Vector2(496f, 164f), .4f, false);
    }

    /// <summary>
    /// Advances the index, so the next Open or Refresh shows the line after the one just closed.
    /// The contents hide at once and the box shrinks to zero over 0.4 seconds.
    /// </summary>
    private void CloseDialogue(int index) {
        Debug.Log(string.Format("CloseDialogue(int {0})", index));
        currentEpilogueText++;
        dialogueName[index].enabled = false;
        dialogueText[index].enabled = false;
        shutterShades.enabled = false;
        dialoguePortrait[index].enabled = false;
        dialogue[index].rectTransform.DOSizeDelta(new Vector2(0, 0), .4f, false);
        dialogueGradient[index].rectTransform.DOSizeDelta(new Vector2(0, 0), .4f, false);
    }

    /// <summary>
    /// Awake has already set epilogueType and subscribed the handlers before this runs, so markers
    /// from the credits music reach them.
    /// </summary>
    void Start() {
        //show epilogue and play credits song
        Music.PlayCredits(epilogueType);
    }

    private void ShowNextEpilogueString() {
        Debug.Log("Show next epilogue string");
        if (currentEpilogueText > maxEpilogueStrings) {
            return;
        }
        else if (currentEpilogueText == maxEpilogueStrings) {
            currentEpilogueText++;
            epilogueText.enabled = false;
            var FadeIn = DOTween.Sequence();
            FadeIn.Append(endImg.DOColor(Color.white, 1f));
            FadeIn.AppendInterval(3f);
            FadeIn.Append(endImg.DOColor(Color.black, 1f));

        }
        else {
            epilogueText.text = endStrings[(int)epilogueType][currentEpilogueText];
            currentEpilogueText++;

            var DialogueFadeIn = DOTween.Sequence();
            DialogueFadeIn.Append(epilogueText.DOColor(Color.white, textFadeupTime));
            DialogueFadeIn.AppendInterval(textduration);
            DialogueFadeIn.Append(epilogueText.DOColor(Color.black, textFadeoutTime));
        }
    }

    /// <summary>
    /// Mirrors the subscriptions made in Awake. Removing a handler that was never added is a no-op
    /// for C# delegates, so the unconditional removals also hold for types that never subscribed.
    /// </summary>
    private void OnDestroy() {
        if (epilogueType == Fighter.FighterType.FULANA ||
            epilogueType == Fighter.FighterType.STAG) {
            Music.onEpilogue -= ShowNextEpilogueString;
        }
        Music.onCutscene -= Music_onCutscene;
        Music.onCredits -= ShowNextCreditsSlide;
    }

    /// <summary>
    /// Any credits marker hides the narration text, so it cannot overlap the slides.
    /// </summary>
    void ShowNextCreditsSlide(string marker) {
        if (epilogueText.enabled) {
            epilogueText.enabled = false;
        }
        // Once the slides have run out, a CreditsIn marker ends the scene instead.
        if (marker == "CreditsIn") {
            if (currentSlide < creditsSlide.Length) {
                creditsSlide[currentSlide].DOFade(1f, .25f);
            }
            else {
                TransitionToTitle();
            }
        }
        else if (marker == "Title") {
            if (GalleryManager.returnToGallery) {
                GameState.GoToGallery(null);
            }
            else {
                TransitionToTitle();
            }
        }
        else if (marker == "CreditsOut") {
            if (currentSlide < creditsSlide.Length) {
                creditsSlide[currentSlide].DOFade(0f, .75f);
                currentSlide++;
            }
            else {
                TransitionToTitle();
            }
        }
        else if (marker == "Credits") {
            if (currentSlide == 0 &&
                creditsSlide[currentSlide].alpha < 1) {
                creditsSlide[currentSlide].DOFade(1f, .2f);
            }
            else if (currentSlide + 1 < creditsSlide.Length) {
                var slideSwap = DOTween.Sequence();
                slideSwap.Append(creditsSlide[currentSlide].DOFade(0f, .5f));
                slideSwap.Append(creditsSlide[currentSlide + 1].DOFade(1f, .2f));
                // The index moves only after the swap ends. When it reaches 5 (for example, going
                // from slide 4 to slide 5), the high-score table starts scrolling.
                slideSwap.OnComplete(() => {
                    currentSlide++;
                    if (currentSlide == 5) {
                        ScrollHighScoreTable();
                    }
                });
            }
            else if(currentSlide == creditsSlide.Length - 1) {
                var slideDim = DOTween.Sequence();
                slideDim.Append(creditsSlide[currentSlide].DOFade(0f, 5f));
            }
            else {
                TransitionToTitle();
            }
        }
    }

    /// <summary>
    /// Clears the first-visit flag before leaving for the title screen.
    /// </summary>
    private void TransitionToTitle() {
        TitleManager.firstVisit = false;
        GameState.GoToTitle(null, false);
    }

    void Update() {
        // The transition flag makes Enter act only once, since the scene change may take more than
        // a frame.
        if (Input.GetKeyDown(KeyCode.Return) && !transition) {
            // Stops any running colour tweens on the narration text before leaving.
            if (epilogueText.enabled) {
                epilogueText.DOKill();
            }
            transition = true;
            if (GalleryManager.returnToGallery) {
                GameState.GoToGallery(null);
            }
            else {
                TitleManager.firstVisit = false;
                Music.StopAllMusic();
                Music.PlayTitleTheme();
                SceneManager.LoadScene("Title");
            }
        }
        // Counts down only for Serghei; each time the timer runs out it steps the colour 0, 1, 2,
        // 3, then back to 0, and restarts.
        if(epilogueType == Fighter.FighterType.SERGHEI && shutterFlashTimer > 0f) {
            shutterFlashTimer -= Time.deltaTime;
            if(shutterFlashTimer <= 0f) {
                currentShutterColor++;
                if(currentShutterColor > 3) {
                    currentShutterColor = 0;
                }
                shutterShades.color = shutterColor[currentShutterColor];
                shutterFlashTimer = shutterFlashSpeed;
            }
        }
    }

    /// <summary>
    /// Writes name and score for each row, marks the row at GameState.mostRecentHighScore in yellow
    /// and the rest in white, and picks a small portrait by the entry's fighter and costume.
    /// </summary>
    void FillHighScoreTable() {
        for (int i = 0; i < scoreText.Length; i++) {
            scoreText[i].text = GameState.HighScores[i].name + " " + GameState.HighScores[i].score.ToString();
            if (GameState.mostRecentHighScore == i) {
                scoreText[i].color = Color.yellow;
            }
            else {
                scoreText[i].color = Color.white;
            }
            if (GameState.HighScores[i].altCostume) {
                scoreSprites[i].sprite = littleAltPortraits[(int)GameState.HighScores[i].fighter];
            }
            else {
                scoreSprites[i].sprite = littlePortraits[(int)GameState.HighScores[i].fighter];
            }
        }
    }

    /// <summary>
    /// Waits 0.5 seconds, moves the list from its start at -500 up to 380 over 8 seconds (880
    /// units, 110 per second), then fades the table out over 2 seconds, for 10.5 seconds in all.
    /// </summary>
    void ScrollHighScoreTable() {
        var highScoreScroll = DOTween.Sequence();
        highScoreScroll.AppendInterval(.5f);
        highScoreScroll.Append(allScores.DOLocalMoveY(380f, 8f, false));
        highScoreScroll.Append(highScoreCanvas.DOFade(0f, 2f));
    }

}
