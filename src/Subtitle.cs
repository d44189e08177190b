/*
 * Builds one on-screen subtitle: the constructor looks up a line for the speaker and spawns a
 * subtitle prefab under a shared canvas. LoadContent and SetCanvas have to run before any subtitle
 * is made. Each instance subscribes to Fighter.onBattleDoneTalking and destroys its object when
 * that event fires or when RemoveText is called.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Subtitle {

    public GameObject subtitle;

    static Canvas subtitleCanvas = null;
    static SubtitleSet bunnySet;
    static SubtitleSet fumiSet;
    static SubtitleSet dietrichSet;
    static SubtitleSet fulanaSet;
    static SubtitleSet stagSet;
    static SubtitleSet sergSet;
    string text;

    // Use this for initialization
    public Subtitle(Fighter.FighterType sender, LineType lineType, int selection, Fighter.FighterType opponent = Fighter.FighterType.INVALID) {
        // With subtitles off, the constructor returns before subscribing or spawning anything, so
        // subtitle stays null.
        if (!GameState.Subtitles) {
            return;
        }

        Fighter.onBattleDoneTalking += Fighter_onBattleDoneTalking;

        switch (sender) {
            case Fighter.FighterType.BUNNY:
                // Find takes the first entry that matches both the line type and the opponent.
                // Because opponent defaults to INVALID, lines not aimed at a particular opponent
                // must be stored with INVALID. If no entry matches, Find returns null and reading
                // .text throws. A sender outside these six cases leaves text null.
                text = bunnySet.Subs.Find(o => o.lineType == lineType && o.opponent == opponent).text[selection].Trim();
                break;
            case Fighter.FighterType.TATSUFUMI:
                text = fumiSet.Subs.Find(o => o.lineType == lineType && o.opponent == opponent).text[selection].Trim();
                break;
            case Fighter.FighterType.DTRICK:
                text = dietrichSet.Subs.Find(o => o.lineType == lineType && o.opponent == opponent).text[selection].Trim();
                break;
            case Fighter.FighterType.FULANA:
                text = fulanaSet.Subs.Find(o => o.lineType == lineType && o.opponent == opponent).text[selection].Trim();
                break;
            case Fighter.FighterType.SERGHEI:
                text = sergSet.Subs.Find(o => o.lineType == lineType && o.opponent == opponent).text[selection].Trim();
                break;
            case Fighter.FighterType.STAG:
                text = stagSet.Subs.Find(o => o.lineType == lineType && o.opponent == opponent).text[selection].Trim();
                break;
        }

        if (GameState.OpenDyslexic) {
            // Uses a separate prefab when GameState.OpenDyslexic is set.
            subtitle = GameObject.Instantiate(Resources.Load<GameObject>("Subtitles/DyslexicSubtitle"), subtitleCanvas.transform);
        } else {
            subtitle = GameObject.Instantiate(Resources.Load<GameObject>("Subtitles/Subtitle"), subtitleCanvas.transform);
        }
        subtitle.GetComponent<TextMeshProUGUI>().text = text;
    }

    public static void LoadContent() {
        bunnySet = Resources.Load<SubtitleSet>("Subtitles/BunnyInsultEng");
        fumiSet = Resources.Load<SubtitleSet>("Subtitles/FumiSubs");
        dietrichSet = Resources.Load<SubtitleSet>("Subtitles/dietrichSubs");
        fulanaSet = Resources.Load<SubtitleSet>("Subtitles/fulanaSubs");
        stagSet = Resources.Load<SubtitleSet>("Subtitles/stagSubs");
        sergSet = Resources.Load<SubtitleSet>("Subtitles/sergSubs");
    }

    public static void SetCanvas(Canvas parent) {
        subtitleCanvas = parent;
    }

    private void Fighter_onBattleDoneTalking(bool doneTalking) {
        RemoveText();
    }

    public void RemoveText() {
        // Unsubscribes before destroying, so a later onBattleDoneTalking event does not reach this
        // instance again.
        Fighter.onBattleDoneTalking -= Fighter_onBattleDoneTalking;
        GameObject.Destroy(subtitle.gameObject);
    }
}
