/*
 * Shows a fighter's small portrait and switches among four emotion sprites taken from one shared
 * sprite sheet, which LoadContent loads. Awake sets the facing from isPlayerOne. Start binds the
 * portrait to GameState's matching player or, in debug, uses the type set in the inspector. Update
 * copies the host's emotion every frame, and the Emotion setter changes the sprite only when the
 * value changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SmallPortrait : MonoBehaviour {
    public bool isPlayerOne;
    Image portrait;
    public Fighter.FighterType fighterType;
    public bool altCostume;
    static Sprite[] smallPortraits;

    Sprite[] portraits = new Sprite[4];

    Fighter.PortraitEmotion emotion;

    public bool debug;

    Fighter hostFighter;

    Fighter.Orientation orientation;

    /// <summary>
    /// Must run before any SetFighterType call, which indexes smallPortraits.
    /// </summary>
    public static void LoadContent() {
        smallPortraits = Resources.LoadAll<Sprite>("Portraits/SmallPortraits");
    }

    private void Awake() {
        portrait = GetComponent<Image>();

        portraits = new Sprite[4];

        if (isPlayerOne) {
            orientation = Fighter.Orientation.FACING_RIGHT;
        } else {
            orientation = Fighter.Orientation.FACING_LEFT;
        }
    }

    // Use this for initialization
    void Start() {
        if (isPlayerOne) {
            if (GameState.PlayerOne != null) {
                HostFighter = GameState.PlayerOne;
                SetFighterType(GameState.PlayerOne.Type, GameState.PlayerOne.AltCostume);
            } else if (debug) {
                SetFighterType(fighterType, altCostume);
            }
        } else if (GameState.PlayerTwo != null) {
            HostFighter = GameState.PlayerTwo;
            SetFighterType(GameState.PlayerTwo.Type, GameState.PlayerTwo.AltCostume);
        } else if (debug) {
            SetFighterType(fighterType, altCostume);
        }
    }

    // Update is called once per frame
    void Update() {
        if (hostFighter != null) {
            Emotion = hostFighter.Emotion;
        }
    }

    public Fighter HostFighter {
        get { return hostFighter; }
        set {
            hostFighter = value;
            // In debug, setting a host still tracks its emotion but keeps the fighter type set in
            // the inspector.
            if (hostFighter != null && !debug) {
                SetFighterType(hostFighter.Type, hostFighter.AltCostume);
            }
        }
    }

    public void SetFighterType(Fighter.FighterType fighter, bool hasAltCostume) {
        int altCostumeOffset = 0;

        if (hasAltCostume) {
            altCostumeOffset = 1;
        } else {
            altCostumeOffset = 0;
        }

        for (int i = 0; i < 4; i++) {
            // The sheet is laid out as 8 sprites per fighter, 4 per facing and 48 extra for the
            // alternate costume. Example: fighter 2, facing 1, alt costume gives indices 0..3 + 16
            // + 4 + 48 = 68..71.
            portraits[i] = smallPortraits[i + 8 * (int)fighter + 4 * (int)orientation + 48 * (altCostumeOffset)];
        }
        Emotion = Fighter.PortraitEmotion.NEUTRAL;

        // Set directly because the Emotion setter does nothing when the emotion was already
        // NEUTRAL, and that would leave the old fighter's sprite showing.
        portrait.sprite = portraits[(int)emotion];
    }


    public Fighter.PortraitEmotion Emotion {
        get { return emotion; }
        set {
            if (emotion != value) {
                emotion = value;
                portrait.sprite = portraits[(int)emotion];
            }
        }
    }
}
