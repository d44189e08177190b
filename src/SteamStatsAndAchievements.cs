/*
 * Tracks Steam achievements and a high-score leaderboard through a single component that survives
 * scene loads. OnEnable registers the stats callbacks and, through Init, looks up the leaderboard
 * and starts a one-second timer. The timer's ticks only raise a flag; Update then pumps
 * SteamAPI.RunCallbacks on the main thread, which delivers the stats, the leaderboard handle and
 * upload results. Once stats have arrived, Update checks every not-yet-achieved entry against a
 * GameState flag each frame and unlocks it through SetAchievement and StoreStats. UpdateScore can
 * upload a score only after the leaderboard lookup has completed.
 */
using Steamworks;
using UnityEngine;
using System.Threading;

public class SteamStatsAndAchievements : MonoBehaviour
{
    /// <summary>
    /// Member names double as the Steam API names, since every Steam call passes the value's
    /// ToString(). Renaming a member therefore changes which Steam achievement it targets.
    /// </summary>
    enum Achievement : int
    {
        ARCADE_WIN,
        ARCADE_TATSUFUMI,
        ARCADE_BUNNY,
        ARCADE_DIETRICH,
        ARCADE_FULANA,
        ARCADE_SERGHEI,
        ARCADE_STAG,
        HARD_TATSUFUMI,
        HARD_BUNNY,
        HARD_DIETRICH,
        HARD_FULANA,
        HARD_SERGHEI,
        HARD_STAG,
        LOST_ARCADE,
        FFS_MICHAEL,
        ALT_COSTUMES
    };

    /// <summary>
    /// Holds the first instance enabled while Steam is initialized; any later instance destroys
    /// itself.
    /// </summary>
    private static SteamStatsAndAchievements instance = null;

    /// <summary>
    /// Name and description here are only local defaults. OnUserStatsReceived overwrites them with
    /// Steam's display attributes when the lookup for an entry succeeds.
    /// </summary>
    private Achievement_t[] m_Achievements = {
        new Achievement_t(Achievement.ARCADE_WIN	, "The Philosopher's Burn", "Beat arcade mode"),
        new Achievement_t(Achievement.ARCADE_TATSUFUMI	, "Anthem of the Heroes", "Beat arcade mode as Tatsufumi on Normal difficulty or lower"),
        new Achievement_t(Achievement.ARCADE_BUNNY	, "The Day Love Won", "Beat arcade mode as Bunny on Normal difficulty or lower"),
        new Achievement_t(Achievement.ARCADE_DIETRICH	, "Dietrich", "Beat arcade mode as Dietrich on Normal difficulty or lower"),
        new Achievement_t(Achievement.ARCADE_FULANA	, "La Sirena", "Beat arcade mode as Doña Fulana on Normal difficulty or lower"),
        new Achievement_t(Achievement.ARCADE_SERGHEI	, "Joc cu bâtă", "Beat arcade mode as Serghei on Normal difficulty or lower"),
        new Achievement_t(Achievement.ARCADE_STAG	, "Lone Star", "Beat arcade mode as B. STAG on Normal difficulty or lower"),
        new Achievement_t(Achievement.HARD_TATSUFUMI	, "Did you feel my true strength?", "Beat arcade mode on Hard or Master as Tatsufumi"),
        new Achievement_t(Achievement.HARD_BUNNY	, "Justice will prevail!", "Beat arcade mode on Hard or Master as Bunny"),
        new Achievement_t(Achievement.HARD_DIETRICH	, "No mercy!", "Beat arcade mode on Hard or Master as Dietrich"),
        new Achievement_t(Achievement.HARD_FULANA	, "Was it good for you?", "Beat arcade mode on Hard or Master as Doña Fulana"),
        new Achievement_t(Achievement.HARD_SERGHEI	, "Full Communism Now", "Beat arcade mode on Hard or Master as Serghei"),
        new Achievement_t(Achievement.HARD_STAG	, "Ya'll Come Back Now", "Beat arcade mode on Hard or Master as B. STAG"),
        new Achievement_t(Achievement.LOST_ARCADE	, "But I'm too COOL to lose!", "Lose the final match in arcade mode"),
        new Achievement_t(Achievement.FFS_MICHAEL	, "FFS, Michael", "Seriously? Again?? Fer cryin' out loud..."),
        new Achievement_t(Achievement.ALT_COSTUMES	, "The 7th Element", "Find Serghei's alt costume")
    };

    private CGameID m_GameID;
    /// <summary>
    /// Becomes true once RequestCurrentStats returns true, so the request is sent only once per
    /// component.
    /// </summary>
    private bool m_bRequestedStats;
    /// <summary>
    /// Becomes true only when Steam returns this game's stats with an OK result. Until then, Update
    /// does no unlocking.
    /// </summary>
    private bool m_bStatsValid;
    protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    protected Callback<UserStatsStored_t> m_UserStatsStored;
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;
    private static bool s_initialized = false;
    private const string s_leaderboardName = "High Score";
    /// <summary>
    /// KeepBest makes Steam keep the player's earlier score whenever the new one is not better.
    /// </summary>
    private const ELeaderboardUploadScoreMethod s_leaderboardMethod = ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest;
    /// <summary>
    /// Handle filled in by OnLeaderboardFindResult; UpdateScore uploads against it.
    /// </summary>
    private static SteamLeaderboard_t s_currentLeaderboard;
    /// <summary>
    /// These static CallResults are resolved only when SteamAPI.RunCallbacks runs, which happens in
    /// Update.
    /// </summary>
    private static CallResult<LeaderboardFindResult_t> m_findResult = new CallResult<LeaderboardFindResult_t>();
    private static CallResult<LeaderboardScoreUploaded_t> m_uploadResult = new CallResult<LeaderboardScoreUploaded_t>();
    private static System.Threading.Timer timer1;
    /// <summary>
    /// Written by the timer's thread-pool thread and read by Update on the main thread. It is
    /// volatile so the main thread sees each write.
    /// </summary>
    private static volatile bool s_callbacksDue;
    
    private void OnEnable()
    {
        // Without Steam the component stays inert: it sets up no singleton, no callbacks and no
        // timer.
        if (!SteamManager.Initialized)
            return;

        if (instance != null)
        {
            // A duplicate, for example from reloading a scene that contains this object, removes
            // itself. That way the callbacks and the timer exist only once.
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);


        // Cache the GameID for use in the Callbacks
        m_GameID = new CGameID(SteamUtils.GetAppID());

        // The stats-received callback is what sets m_bStatsValid and loads the achieved flags.
        m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
        m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

        m_bRequestedStats = false;
        m_bStatsValid = false;
        Init();
        Debug.Log("Steam achievement thing enabled");
    }
    /// <summary>
    /// Duplicates destroyed in OnEnable never started the timer, which is why the instance check is
    /// needed.
    /// </summary>
    private void OnDestroy()
    {
        // The callback timer stops with the object that started it.
        if (instance == this)
            timer1.Dispose();
    }
    private void Update()
    {
        if (!SteamManager.Initialized)
            return;

        // Callbacks the timer marked due run here, on the main thread, so they never overlap
        // each other or this loop.
        if (s_callbacksDue)
        {
            // The flag is cleared before running, so a tick that lands during RunCallbacks
            // schedules another pass instead of being lost.
            s_callbacksDue = false;
            SteamAPI.RunCallbacks();
        }

        // Get info from Steam
        if (!m_bRequestedStats)
        {
            // Is Steam Loaded? if no, can't get stats, done
            if (!SteamManager.Initialized)
            {
                m_bRequestedStats = true;
                return;
            }

            // If yes, request our stats
            bool bSuccess = SteamUserStats.RequestCurrentStats();

            // This function should only return false if we weren't logged in, and we already checked that.
            // But handle it being false again anyway, just ask again later.
            m_bRequestedStats = bSuccess;
        }

        if (!m_bStatsValid)
            return;

        // Resets achievements on Steam as well as stats, then asks for fresh data. The local
        // m_bAchieved flags keep their values until OnUserStatsReceived reloads them, and this
        // frame's unlock pass is skipped.
        if (GameState.resetCheevos)
        {
            Debug.Log("Reset achievements!");
            SteamUserStats.ResetAllStats(true);
            SteamUserStats.RequestCurrentStats();
            GameState.resetCheevos = false;
            return;
        };

        // Get Achievements data
        foreach (Achievement_t achievement in m_Achievements)
        {
            // Achievement_t is a class, so flags set by UnlockAchievement persist in the array. An
            // entry is therefore not sent again until stats are reloaded.
            if (achievement.m_bAchieved)
                continue;

            // Each case ties one achievement to one GameState flag. ARCADE_WIN keys off
            // UnlockedStag rather than a per-fighter flag.
            switch (achievement.m_eAchievementID)
            {
                case Achievement.ARCADE_WIN:
                    if(GameState.UnlockedStag)
                        UnlockAchievement(achievement);
                    break;
                case Achievement.ARCADE_TATSUFUMI:
                    if (GameState.bFumi)
                        UnlockAchievement(achievement);
                    break;
                case Achievement.ARCADE_BUNNY:
                    if (GameState.bBunny)
                        UnlockAchievement(achievement);
                    break;
                case Achievement.ARCADE_DIETRICH:
                    if (GameState.bDietrich)
                        UnlockAchievement(achievement);
                    break;
                case Achievement.ARCADE_FULANA:
                    if (GameState.bFulana)
                        UnlockAchievement(achievement);
                    break;
                case Achievement.ARCADE_SERGHEI:
                    if (GameState.bSerghei)
                        UnlockAchievement(achievement);
                    break;
                case Achievement.ARCADE_STAG:
                    if (GameState.bStag)
                        UnlockAchievement(achievement);
                    break;
                case Achievement.HARD_TATSUFUMI:
                    if (GameState.bAltFumi)
                        UnlockAchievement(achievement);
                    break;
                case Achievement.HARD_BUNNY:
                    if (GameState.bAltBunny)
                        UnlockAchievement(achievement);
                    break;
                case Achievement.HARD_DIETRICH:
                    if (GameState.bAltDietrich)
                        UnlockAchievement(achievement);
                    break;
                case Achievement.HARD_FULANA:
                    if (GameState.bAltFulana)
                        UnlockAchievement(achievement);
                    break;
                case Achievement.HARD_SERGHEI:
                    if (GameState.bAltSerghei)
                        UnlockAchievement(achievement);
                    break;
                case Achievement.HARD_STAG:
                    if (GameState.bAltStag)
                        UnlockAchievement(achievement);
                    break;
                case Achievement.LOST_ARCADE:
                    if (GameState.bLoseFinal)
                        UnlockAchievement(achievement);
                    break;
                case Achievement.FFS_MICHAEL:
                    if (GameState.bFFSMichael)
                        UnlockAchievement(achievement);
                    break;
                case Achievement.ALT_COSTUMES:
                    if (GameState.bFoundAlt)
                        UnlockAchievement(achievement);
                    break;

            }
        }
    }
    //-----------------------------------------------------------------------------
    // Purpose: Unlock this achievement
    //-----------------------------------------------------------------------------
    private void UnlockAchievement(Achievement_t achievement)
    {
        Debug.Log("Unlock achievement!");
        // Marked locally before the Steam calls, so the next frame's pass in Update skips this
        // entry even if the store has not finished.
        achievement.m_bAchieved = true;

        // mark it down
        SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());
        // StoreStats sends the change to Steam; the resulting notice is logged by
        // OnAchievementStored.
        SteamUserStats.StoreStats();
    }

    //-----------------------------------------------------------------------------
    // Purpose: We have stats data from Steam. It is authoritative, so update
    //			our data with those results now.
    //-----------------------------------------------------------------------------
    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        if (!SteamManager.Initialized)
            return;

        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                Debug.Log("Received stats and achievements from Steam\n");

                m_bStatsValid = true;

                // load achievements
                foreach (Achievement_t achievement in m_Achievements)
                {
                    // Steam's value is written straight into the entry through the out field, so
                    // achievements unlocked in earlier sessions are skipped by Update.
                    bool ret = SteamUserStats.GetAchievement(achievement.m_eAchievementID.ToString(), out achievement.m_bAchieved);
                    if (ret)
                    {
                        achievement.m_strName = SteamUserStats.GetAchievementDisplayAttribute(achievement.m_eAchievementID.ToString(), "name");
                        achievement.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(achievement.m_eAchievementID.ToString(), "desc");
                    }
                    else
                    {
                        Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + achievement.m_eAchievementID +
                            "\nIs it registered in the Steam Partner site?");
                    }
                }


            }
            else
            {
                Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
            }
        }
    }
    private void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // Zero max progress marks a full unlock. Any other value is a progress notice carrying
            // the current and maximum counts.
            if (0 == pCallback.m_nMaxProgress)
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
            }
            else
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
            }
        }
    }

    /// <summary>
    /// Uses GUILayout, so it must be called during an OnGUI pass. It draws a panel 300 px wide at
    /// the right edge listing every achievement with its achieved state.
    /// </summary>
    public void Render()
    {
        if (!SteamManager.Initialized)
        {
            GUILayout.Label("Steamworks not Initialized");
            return;
        }

        GUILayout.BeginArea(new Rect(Screen.width - 300, 0, 300, 800));

        foreach(Achievement_t a in m_Achievements)
        {
            GUILayout.Label(a.m_eAchievementID.ToString());
            GUILayout.Label(a.m_strName + " - " + a.m_strDescription);
            GUILayout.Label("Achieved: " + a.m_bAchieved);
            GUILayout.Space(20);
        }

        // FOR TESTING PURPOSES ONLY!
        if (GUILayout.Button("RESET STATS AND ACHIEVEMENTS"))
        {
            // Same reset as the GameState.resetCheevos path in Update, triggered from the panel
            // instead.
            SteamUserStats.ResetAllStats(true);
            SteamUserStats.RequestCurrentStats();
        }

        GUILayout.EndArea();
    }

    public static void UpdateScore(int score)
    {
        // A score given before the leaderboard lookup completes is dropped, not queued.
        if(!s_initialized)
        {
            Debug.Log("Can't upload to the leaderboard because isn't loadded yet");
            return;
        }
        Debug.Log("uploading score(" + score + ") to steam leaderboard(" + s_leaderboardName+")");

        // Uploads the bare score with no extra details (null, count 0). The outcome arrives in
        // OnLeaderboardUploadResult after a later RunCallbacks.
        SteamAPICall_t hSteamAPICall = SteamUserStats.UploadLeaderboardScore(s_currentLeaderboard, s_leaderboardMethod, score, null, 0);
        m_uploadResult.Set(hSteamAPICall, OnLeaderboardUploadResult);
    }

    public static void Init()
    {
        // Asynchronous: the handle reaches OnLeaderboardFindResult only after Update has run
        // RunCallbacks following a timer tick.
        SteamAPICall_t hSteamAPICall = SteamUserStats.FindLeaderboard(s_leaderboardName);
        m_findResult.Set(hSteamAPICall, OnLeaderboardFindResult);
        InitTimer();

    }

    private static void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool failure)
    {
        Debug.Log("STEAM LEADERBOARDS: Found - " + pCallback.m_bLeaderboardFound + " leaderboardID - " + pCallback.m_hSteamLeaderboard.m_SteamLeaderboard);
        // From this point on, UpdateScore may upload.
        s_currentLeaderboard = pCallback.m_hSteamLeaderboard;
        s_initialized = true;
    }

    private static void OnLeaderboardUploadResult(LeaderboardScoreUploaded_t pCallback, bool failure)
    {
        // Only logs the outcome; the failure flag and the success field are not acted on.
        Debug.Log("STEAM LEADERBOARDS: failure - " + failure + " Completed - " + pCallback.m_bSuccess + " NewScore: " + pCallback.m_nGlobalRankNew + " Score " + pCallback.m_nScore + " HasChanged - " + pCallback.m_bScoreChanged);
    }

    public static void InitTimer()
    {

        // Fires immediately and then every 1000 ms on a thread-pool thread, marking Steam
        // callbacks due for the next Update, so the CallResults resolve. The static field keeps
        // the timer referenced.
        timer1 = new System.Threading.Timer(new TimerCallback(timer1_Tick), null, 0, 1000);
    }

    static void timer1_Tick(object state)
    {
        // Only raises the flag, so every Steam call stays on the main thread inside Update.
        s_callbacksDue = true;
    }

    /// <summary>
    /// A class rather than a struct, so foreach loops and the out argument in OnUserStatsReceived
    /// change the stored entries themselves rather than copies.
    /// </summary>
    private class Achievement_t
    {
        public Achievement m_eAchievementID;
        public string m_strName;
        public string m_strDescription;
        public bool m_bAchieved;

        /// <summary>
        /// Creates an Achievement
        /// </summary>
        /// <param name="achievementID">Achievement ID/API Name from Steam</param>
        /// <param name="name">Name</param>
        /// <param name="desc">Description</param>
        public Achievement_t(Achievement achievementID, string name, string desc)
        {
            m_eAchievementID = achievementID;
            m_strName = name;
            m_strDescription = desc;
            m_bAchieved = false;

        }
    }
}
