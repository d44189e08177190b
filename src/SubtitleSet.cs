/*
 * A ScriptableObject asset that holds serialized subtitle entries. Each entry is tagged with a
 * speaker, line type, language and opponent and carries an array of line texts. The indexer reads
 * an entry directly, while Subs returns a new list copy each time it is read.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SubtitleSet", menuName = "SubtitleSet", order = 55)]
public class SubtitleSet : ScriptableObject {

    [SerializeField]
    SubtitleText[] subs;

    public SubtitleText this[int index] {
        get { return subs[index]; }
    }

    /// <summary>
    /// Builds a new list on every read, so changes to the returned list never reach the asset.
    /// Subtitle runs Find on this copy.
    /// </summary>
    public List<SubtitleText> Subs {
        get {
            List<SubtitleText> returnVal = new List<SubtitleText>();
            foreach (var SubtitleText in subs) {
                returnVal.Add(SubtitleText);
            }
            return returnVal;
        }
    }

    [System.Serializable]
    public class SubtitleText {
        public Fighter.FighterType fighter;
        public LineType lineType;
        public LanguageType language;
        public Fighter.FighterType opponent;
        public string[] text;
        /// <summary>
        /// Indexes FIGHTER_NAME_CAPS by the fighter's enum value.
        /// </summary>
        public string Name {
            get {
                return Fighter.FIGHTER_NAME_CAPS[(int)fighter];
            }
        }
    }
}
