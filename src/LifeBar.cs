/*
 * Shows one fighter's life as a filled image, with a trailing shadow bar behind it and a special
 * meter. Setting Life updates the fill and raises onLifeChanged. ApplyDamage lowers Life and
 * restarts a cooldown, after which Update drains the shadow down toward the new life. Assigning
 * HostFighter sets the name, hides the fulanaName object and subscribes UpdateSpecial to
 * BattleFunctions.onSpecialChanged, and OnDestroy unsubscribes it.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LifeBar : MonoBehaviour {
    public TextMeshProUGUI nameText;
    public GameObject fulanaName;

    public Image lifeMeter;
    public Image powerMeter; //for update special

    public Image lifeShadowMeter;
    /// <summary>
    /// Life runs from 0 to 325 and maps to fillAmount 0 to 1; 162.5 life fills half the bar.
    /// </summary>
    private const int MAXIMUM_LIFE = 325;
    private const int LIFE_BAR_LENGTH = 240;

    /// <summary>
    /// Units of life per second that the shadow loses once the cooldown has run out.
    /// </summary>
    public float LIFE_DECAY_SPEED = 0.1f;
    private const float LIFE_DECAY_COOLDOWN_LENGTH = 0.5f;

    private float life = MAXIMUM_LIFE;
    private float lifeShadow = MAXIMUM_LIFE;
    private float lifeDecayCooldown = LIFE_DECAY_COOLDOWN_LENGTH;

    Color lifeGreen = new Color(00f, 170f, 51f);
    Color lifeRed = new Color(170f, 34f, 51f);
    Color lifeYellow = new Color(204f, 170f, 00f);

    public event Action<float> onLifeChanged;

    private Fighter hostFighter;

    private void Update() {
        // The shadow holds for the cooldown after a hit, then drains at LIFE_DECAY_SPEED per
        // second and is clamped so it never drops below the current life. Example: with life 200,
        // shadow 250 and speed 0.1, after 0.5 s the shadow falls by 0.1 each second.
        if (Life < lifeShadow) {
            if (lifeDecayCooldown > 0f) {
                lifeDecayCooldown -= Time.deltaTime;
            } else {
                lifeShadow -= Time.deltaTime * LIFE_DECAY_SPEED;
                if (lifeShadow <= Life) {
                    lifeShadow = Life;
                }
            }
            lifeShadowMeter.fillAmount = lifeShadow / MAXIMUM_LIFE;
        }
    }

    public void ApplyDamage(float damage) {
        // Each hit restarts the cooldown, so the shadow stays in place during a run of hits.
        lifeDecayCooldown = LIFE_DECAY_COOLDOWN_LENGTH;
        Life -= damage;
        // Negative life is clamped to 0, and the cooldown is cleared so the shadow starts draining
        // right away.
        if (life < 0f) {
            Life = 0f;
            lifeDecayCooldown = 0f;
        }
    }

    public bool Dead {
        get {
            return Life <= 0.01; //I hate floats.
        }
    }

    /// <summary>
    /// True below 97 of the 325 maximum, which is roughly 30%.
    /// </summary>
    public bool Wounded {
        get {
            //As time goes on, I'm seeing more and more reason to store
            // life values as integers.
            return Life < 97f;
        }
    }

    private void OnDestroy() {
        BattleFunctions.onSpecialChanged -= UpdateSpecial;
    }

    public Fighter HostFighter {
        get {
            return hostFighter;
        }
        set {
            hostFighter = value;
            if (hostFighter != null) {
                BattleFunctions.onSpecialChanged += UpdateSpecial;

                fulanaName.SetActive(false);

                nameText.text = Fighter.FIGHTER_FORMAL_NAME[(int)hostFighter.Type];
            }
        }
    }

    /// <summary>
    /// Only the bar whose host matches the reported player reacts. A value under 50 empties the
    /// meter. Otherwise the fill is (special / 100 − 0.5) / 50 × 100, read from
    /// BattleFunctions.P1Special or P2Special: 75 gives 0.25 × 2 = 0.5, and 100 gives a full bar.
    /// The meter therefore shows only the upper half of the 0 to 100 range.
    /// </summary>
    public void UpdateSpecial(bool isPlayerOne, float specialValue)
    {
        //this first check is too make sure the current P1 or P2 is updated only
        if ((GameState.PlayerOne == HostFighter && isPlayerOne) || (GameState.PlayerTwo == HostFighter && !isPlayerOne))
        {
            if (specialValue / 100f - 0.5f < 0f)
            {
                powerMeter.fillAmount = 0f;
            }
            else
            {

                Debug.Log("Power meter fill percent was: " + powerMeter.fillAmount);
                float specialRaw = 0;
                if (isPlayerOne == true)
                {
                    specialRaw = BattleFunctions.P1Special / 100f - 0.5f;
                }
                else
                {
                    specialRaw = BattleFunctions.P2Special / 100f - 0.5f;
                }
                powerMeter.fillAmount = specialRaw / 50f * 100f;
                    
                Debug.Log("Power meter fill percent: " + powerMeter.fillAmount);
            }
        }
    }

    public float Life {
        get { return life; }
        set {
            life = value;
            if (onLifeChanged != null) {
                onLifeChanged(life);
            }
            LifeChanged(life);
        }
    }

    public void LifeChanged(float lifeValue) {
        float lifePercent = lifeValue / MAXIMUM_LIFE;
        lifeMeter.fillAmount = lifePercent;
    }
}
