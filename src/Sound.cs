/*
 * Keeps a beat clock for the music that plays behind a fight. PlayMusic picks a tempo for each
 * fighter, starts that fighter's track and restarts three clocks. Update must then be called every
 * frame to advance them by unscaled time. Each FMOD beat marker passed to OnBeatCallback pulls all
 * three back to the start of a beat. The read-only properties turn each clock into a fraction of a
 * beat and into a signed distance from the nearest beat.
 */
using System;
using UnityEngine;
using FMOD.Studio;
using FMODUnity;
using System.Diagnostics;

public static class Sound
{

    public const float BPM_STAG = 150;

    private static Stopwatch beatWatch = new Stopwatch();
    /// <summary>
    /// Player-facing clock. It restarts at minus audioOffset, so it reads zero only audioOffset
    /// seconds after each beat.
    /// </summary>
    private static float timeSinceLastBeat = 0;
    private static float beatLength = 1;
    private static float audioOffset = 0.05f;
    /// <summary>
    /// Counted in whole seconds, because it is subtracted straight from the seconds-based video
    /// clock. The default of 0 keeps the video clock aligned with the player clock.
    /// </summary>
    private static int videoOffset = 0;
    private static float timeSinceLastBeatVideo = 0;

    /// <summary>
    /// Raw time since the last beat, with no offset applied.
    /// </summary>
    private static float timer = 0;
    private static float bpm = 60;

    public static event Action<TIMELINE_BEAT_PROPERTIES> onBeatCallback;

    public static void Update()
    {
        // Unscaled time keeps all clocks running at real speed even when Time.timeScale is
        // changed.
        timer += Time.unscaledDeltaTime;
        timeSinceLastBeat += Time.unscaledDeltaTime;
        timeSinceLastBeatVideo += Time.unscaledDeltaTime;
    }

    public static void PlayMusic(Fighter.FighterType fighter)
    {
        // Fallback tempo for a fighter type that no case below matches; no track is started in
        // that case.
        bpm = 60;
        switch(fighter)
        {
            case Fighter.FighterType.TATSUFUMI:
                bpm = 147;
                Music.PlayFumi();
                break;
            case Fighter.FighterType.BUNNY:
                bpm = 159;
                Music.PlayBunny();
                break;
            case Fighter.FighterType.DTRICK:
                bpm = 130;
                Music.PlayDietrich(true);
                break;
            case Fighter.FighterType.FULANA:
                bpm = 123;
                Music.PlayFulana();
                break;
            case Fighter.FighterType.SERGHEI:
                bpm = 120;
                Music.PlaySerghei();
                break;
            case Fighter.FighterType.STAG:
                bpm = BPM_STAG;
                Music.PlayBuck();
                break;

        }
        timer = 0;
        timeSinceLastBeat = -audioOffset;
        timeSinceLastBeatVideo = -audioOffset - videoOffset;
        // Seconds per beat. For example, the stag's 150 BPM gives 60 / 150 = 0.4 s.
        beatLength = 60 / bpm;
    }

    /// <summary>
    /// Each FMOD beat marker realigns the clocks. Subscribers are invoked after the reset, so they
    /// read fresh intervals.
    /// </summary>
    public static void OnBeatCallback(TIMELINE_BEAT_PROPERTIES beat)
    {
        // Only the clocks are reset here; beatLength keeps the tempo chosen by PlayMusic.
        timer = 0;
        timeSinceLastBeat = -audioOffset;
        timeSinceLastBeatVideo = -audioOffset - videoOffset;
        if (onBeatCallback != null) onBeatCallback(beat);
    }

    public static float AudioOffset
    {
        get { return audioOffset; }
        set { audioOffset = value; }
    }

    public static int VideoOffset
    {
        get { return videoOffset; }
        set { videoOffset = value; }
    }

    public static float BeatLength
    {
        get { return beatLength; }
    }

    public static float PlayerBeatInterval
    {
        get
        {
            // While the offset is still counting up from a negative start, the player reads as
            // exactly on the beat.
            if (timeSinceLastBeat < 0) return 0;
            return (timeSinceLastBeat) / (beatLength);
        }
    }

    public static float PlayerBeatDeviation
    {
        get
        {
            // Folds the interval into a signed distance from the nearest beat. For example, 0.3
            // stays 0.3 (after the beat), while 0.8 becomes -0.2 (0.2 of a beat before the next
            // one). Intervals above 1.0, which occur when no marker has arrived, are not wrapped
            // again.
            if (PlayerBeatInterval <= 0.5)
                return PlayerBeatInterval;
            else
                return PlayerBeatInterval - 1;
        }
    }

    public static float BeatInterval
    {
        get {
            if (timer < 0) return 0;
            return (timer) / (beatLength);
        }
    }

    public static float BeatDeviation
    {
        get
        {
            // Same folding as PlayerBeatDeviation, applied to the clock that has no offset.
            if (BeatInterval <= 0.5)
                return BeatInterval;
            else
                return BeatInterval - 1;
        }
    }

    public static float BeatIntervalVideo
    {
        get
        {
            if (timeSinceLastBeatVideo < 0) return 0;
            return (timeSinceLastBeatVideo) / (beatLength);
        }
    }

    public static float BeatDeviationVideo
    {
        get
        {
            // Same folding again, on the clock shifted by both audioOffset and videoOffset.
            if (BeatIntervalVideo <= 0.5)
                return BeatIntervalVideo;
            else
                return BeatIntervalVideo - 1;
        }
    }

    public static float BPM
    {
        get { return bpm; }
    }
}
