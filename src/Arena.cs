/*
 * Picks an arena floor sprite and shader material from the fighters in GameState, starts a battle
 * theme and registers Music_onBeatCallback for beats. The callback counts beats and, per host
 * fighter type, raises the shared startPulse and endPulse flags. Update reads those flags each
 * frame, moves that host's pulse value toward its max or min, and writes it to one shader
 * property. Nothing animates while GameState.AnimateShaders is off, and OnDestroy unregisters the
 * callback and stops and unloads the music Start loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class Arena : MonoBehaviour {

    [Space, Header("Debug")]
    // Testing:
    public bool overrideBackground;
        /// <summary>
        /// Used as an index into floors and arenaShaders, so both arrays must be ordered by
        /// FighterType value; the Inspector value stays when no player applies or
        /// overrideBackground is set.
        /// </summary>
        public Fighter.FighterType arenaHost;
    public bool overrideMusic;
        public Fighter.FighterType musicHost;

    [Space, Header("Arena")]
    public Image floor;
        public Sprite[] floors;
    public MeshRenderer shaderBG;
    public Image shader;
        public Material[] arenaShaders;

    /// <summary>
    /// Set by the beat callback and cleared by Update; startPulse wins when both are set, so a rise
    /// always runs before any fall.
    /// </summary>
    bool startPulse;
    bool endPulse;
    int beatCount;
    public float stagMin = 0.0f;

    [Space, Header("Dietrich")]
    public int dietrichBeat = 2;
    public float dietrichInSpeed = 8;
    public float dietrichOutSpeed = 4;
    public float dietrichPulse = 1;
    public float dietrichMaxPulse = 2.0f;
    public float dietrichMinPulse = 0.5f;

    [Space, Header("Bunny")]
    public int bunnyBeat = 2;
    public float bunnyPulse = 1;
    public float bunnyPulseMin = 1.1f;
    public float bunnyPulseMax = 2.1f;
    public float bPulseInSpeed = 30;
    public float bPulseOutSpeed = 2;

    [Space, Header("Stag")]
    public int stagBeat = 16;
    public float stagPulse = 1;
    public float stagMax = 0.1f;
    public float stagInSpeed = .02f;
    public float stagOutSpeed = .02f;

    [Space, Header("Fulana")]
    public int fulanaBeat = 4;
    public float fulanaPulse = 1;
    public float fulanaMin = 1F;
    public float fulanaMaxPulse = 2.15f;
    public float fulanaInSpeed = 1;
    public float fulanaOutSpeed = 1;

    [Space, Header("Fumi")]
    public int fumiBeat = 4;
    public float fumiPulse = 1;
    public float fumiMin = 1f;
    public float fumiMaxPulse = 1.5f;
    public float fumiInSpeed = 1;
    public float fumiOutSpeed = 1;


    void Start () {

        // Initialize the game state:
        GameState.Load();

        // Load the stage themes:
        Music.LoadBattleThemes();

        // Set the background based on matchup or...
        if (GameState.Mode == GameMode.VERSUS_MODE && GameState.PlayerTwo != null && !this.overrideBackground) {
            this.arenaHost = GameState.PlayerTwo.Type;
        } else {

            // Select a random arena for single play or solitaire mode:
            float coinflip = Random.Range(0f, 1f);
            // Outside versus mode, either present player hosts with even odds: a roll below 0.5
            // picks player two, otherwise player one, e.g. a 0.7 roll or a null player two gives
            // player one.
            if (coinflip < 0.5f && GameState.PlayerTwo != null && !this.overrideBackground) {
                this.arenaHost = GameState.PlayerTwo.Type;
            } else if(GameState.PlayerOne != null && !this.overrideBackground) {
                this.arenaHost = GameState.PlayerOne.Type;
            }

        }

        // Set arena and manage shaders:
        this.floor.sprite = this.floors[(int)this.arenaHost];
        this.shader.material = this.arenaShaders[(int)this.arenaHost];

        // Does the arena animate?
        if(GameState.AnimateShaders) {
            // TATSUFUMI arenas move at half velocity; the zero velocity in the else branch freezes
            // every arena when shaders are off, matching Update's early return.
            if(this.arenaHost == Fighter.FighterType.TATSUFUMI) 
                this.shader.material.SetFloat("_Velocity", 0.5f);
            else
                this.shader.material.SetFloat("_Velocity", 1f);
        } else {
            this.shader.material.SetFloat("_Velocity", 0);
        }

        // If the music hasn't been overridden, use the arena host's theme...
        if(!this.overrideMusic)
            Sound.PlayMusic(this.arenaHost);
        else
            Sound.PlayMusic(musicHost);

        // Registration with true is undone by the false call in OnDestroy, so the callback stops
        // firing once this object is gone.
        Music.ManageBeatCallbackDelegate(Music_onBeatCallback, true);
    }

    void Music_onBeatCallback(FMOD.Studio.TIMELINE_BEAT_PROPERTIES beat) {

        // Count the beat:
        beatCount++;

        // With dietrichBeat 2, odd beats start a pulse and even beats set endPulse, the reverse of
        // the BUNNY and FULANA branches.
        if (this.arenaHost == Fighter.FighterType.DTRICK) {
            if (beatCount % this.dietrichBeat != 0) {
                startPulse = true;
            } else {
                endPulse = true;
            }

        } else if (this.arenaHost == Fighter.FighterType.BUNNY) {
            // At the default bunnyBeat of 2, beat 1 sets endPulse and beat 2 sets startPulse;
            // endPulse is never cleared, so after the first off-beat Update keeps easing every
            // frame.
            if (beatCount % this.bunnyBeat == 0) {
                startPulse = true;
            } else {
                endPulse = true;
            }

        } else if (this.arenaHost == Fighter.FighterType.STAG) {
            // Stag only starts pulses, every 16th beat by default; Update sets endPulse itself
            // once the rise reaches stagMax.
            if (beatCount % this.stagBeat == 0) {
                startPulse = true;

            }

        } else if (this.arenaHost == Fighter.FighterType.FULANA) {
            if (beatCount % this.fulanaBeat == 0) {
                startPulse = true;
            } else {
                endPulse = true;
            }

        } else if(this.arenaHost == Fighter.FighterType.TATSUFUMI){
            // A non-positive fumiBeat disables the toggle and keeps the modulo below from dividing
            // by zero.
            if (this.fumiBeat <= 0)
                return;
            
            if(beatCount % fumiBeat == 0) {
                // Toggling flips between rising and falling every fumiBeat beats, e.g. four beats
                // up and four down at the default of 4.
                startPulse = !startPulse;
            }

        }
    }

    // Update is called once per frame
    void Update () {

        // Let's not bother animating if the game shaders aren't even switched on:
        if(!GameState.AnimateShaders)
            return;

        switch(this.arenaHost) {

            case Fighter.FighterType.BUNNY:

                if(!startPulse && !endPulse)
                    return;

                // Bunny team animated shaders are pulse-based:
                if(startPulse) {
                    if(bunnyPulse < bunnyPulseMax) {
                        // At bPulseInSpeed 30 the default rise from 1.1 to 2.1 takes about 1/30 s;
                        // the first frame at or past the max clamps it and ends the rise.
                        bunnyPulse += Time.deltaTime * this.bPulseInSpeed;
                    } else {
                        bunnyPulse = bunnyPulseMax;
                        startPulse = false;
                    }
                } else if(endPulse) {
                    if(bunnyPulse > bunnyPulseMin) {
                        bunnyPulse -= Time.deltaTime * this.bPulseOutSpeed;
                    } else {
                        bunnyPulse = bunnyPulseMin;
                    }
                }

                this.shader.material.SetFloat("_Intensity", bunnyPulse);
                break;

            case Fighter.FighterType.DTRICK:

                if(!startPulse && !endPulse)
                    return;

                // D-Trick team animated shaders are motion-based:
                if(startPulse) {
                    if(dietrichPulse < dietrichMaxPulse) {
                        dietrichPulse += Time.deltaTime * this.dietrichInSpeed;
                    } else {
                        dietrichPulse = dietrichMaxPulse;
                        startPulse = false;
                    }
                } else if(endPulse) {
                    if(dietrichPulse > dietrichMinPulse) {
                        dietrichPulse -= Time.deltaTime * this.dietrichOutSpeed;
                    } else {
                        dietrichPulse = dietrichMinPulse;
                    }
                }

                this.shader.material.SetFloat("_Color2Mod", dietrichPulse);
                break;

            case Fighter.FighterType.STAG:

                if(!startPulse && !endPulse)
                    return;

                if(startPulse) {
                    if(stagPulse < stagMax) {
                        // Defaults rise 0.02 per second from 0 to 0.1, five seconds, then fall
                        // back over another five; a startPulse during the fall resumes the rise
                        // from the current value.
                        stagPulse += Time.deltaTime * this.stagInSpeed;
                    } else {
                        stagPulse = stagMax;
                        startPulse = false;
                        // Switching to the fall here lets the stag pulse finish a full up-and-down
                        // cycle without any beat setting endPulse.
                        endPulse = true;
                    }
                } else if(endPulse) {
                    if(stagPulse > stagMin) {
                        stagPulse -= Time.deltaTime * this.stagOutSpeed;
                    } else {
                        stagPulse = stagMin;
                        // Clearing endPulse makes Update return early until the next stag beat.
                        endPulse = false;
                    }
                }

                this.shader.material.SetFloat("_Step2", stagPulse);
                break;

            case Fighter.FighterType.FULANA:

                if(!startPulse && !endPulse)
                    return;

                if(startPulse) {
                    if(fulanaPulse < fulanaMaxPulse) {
                        fulanaPulse += Time.deltaTime * this.fulanaInSpeed;
                    } else {
                        fulanaPulse = fulanaMaxPulse;
                        startPulse = false;
                    }
                } else if(endPulse) {
                    if(fulanaPulse > fulanaMin) {
                        fulanaPulse -= Time.deltaTime * this.fulanaOutSpeed;
                    } else {
                        fulanaPulse = fulanaMin;
                    }
                }

                this.shader.material.SetFloat("_Sat", fulanaPulse);
                break;

            case Fighter.FighterType.TATSUFUMI:

                // TATSUFUMI runs every frame with no early return, easing _Radius by the toggled
                // flag; at 1 per second the default span from 1 to 1.5 takes half a second.
                if(startPulse) {
                    if(fumiPulse < fumiMaxPulse) {
                        fumiPulse += Time.deltaTime * this.fumiInSpeed;
                    } else {
                        fumiPulse = fumiMaxPulse;
                    }

                } else if(!startPulse) {
                    if(fumiPulse > fumiMin) {
                        fumiPulse -= Time.deltaTime * this.fumiOutSpeed;
                    } else {
                        fumiPulse = fumiMin;
                    }

                }

                this.shader.material.SetFloat("_Radius", fumiPulse);
                break;

        }
    }

    void OnDestroy() {

        Music.ManageBeatCallbackDelegate(Music_onBeatCallback, false);

        // Stops the same theme Start chose, musicHost when overridden and the arena host
        // otherwise, before the themes are unloaded.
        Music.StopBattleMusic(this.overrideMusic ? musicHost : this.arenaHost);
        Music.UnloadBattleThemes();
    }
}
