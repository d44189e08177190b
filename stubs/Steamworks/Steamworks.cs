// Stand-in for the Steam client and Steamworks.NET (a sign-in and stats service, not rebuilt):
// SteamAPI.Init succeeds, achievements and the leaderboard are kept in memory for the run, and
// callbacks and call results are delivered by SteamAPI.RunCallbacks, from any thread.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public enum EResult { k_EResultOK = 1 }

    public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodKeepBest = 1 }

    public struct AppId_t
    {
        public uint m_AppId;
        public AppId_t(uint id) { m_AppId = id; }
    }

    public struct CGameID
    {
        public ulong m_GameID;
        public CGameID(AppId_t app) { m_GameID = app.m_AppId; }
        public static explicit operator ulong(CGameID id) { return id.m_GameID; }
    }

    public struct SteamAPICall_t
    {
        public ulong m_SteamAPICall;
        public SteamAPICall_t(ulong call) { m_SteamAPICall = call; }
    }

    public struct SteamLeaderboard_t
    {
        public ulong m_SteamLeaderboard;
        public SteamLeaderboard_t(ulong id) { m_SteamLeaderboard = id; }
    }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress, m_nMaxProgress;
    }

    public struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }

    public struct LeaderboardScoreUploaded_t
    {
        public byte m_bSuccess, m_bScoreChanged;
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public int m_nScore, m_nGlobalRankNew, m_nGlobalRankPrevious;
    }

    public static class SteamAPI
    {
        internal static readonly object gate = new object();
        internal static readonly List<Action> queue = new List<Action>();
        internal static readonly List<Delegate> callbacks = new List<Delegate>();
        internal static readonly Dictionary<ulong, Action<object>> calls = new Dictionary<ulong, Action<object>>();
        internal static readonly Dictionary<ulong, object> results = new Dictionary<ulong, object>();
        internal static ulong nextCall = 1;
        internal const uint APP_ID = 1;

        /// <summary>
        /// Init always succeeds here, while Steamworks.NET's SteamAPI.Init returns false when the
        /// Steam client is not running.
        /// </summary>
        public static bool Init() { return true; }

        /// <summary>Delivers what is waiting: queued callbacks to their listeners, call results to their handlers.</summary>
        public static void RunCallbacks()
        {
            List<Action> due;
            lock (gate)
            {
                due = new List<Action>(queue);
                queue.Clear();
                foreach (KeyValuePair<ulong, object> r in new List<KeyValuePair<ulong, object>>(results))
                {
                    Action<object> handler;
                    if (!calls.TryGetValue(r.Key, out handler)) continue;
                    calls.Remove(r.Key);
                    results.Remove(r.Key);
                    object result = r.Value;
                    due.Add(() => handler(result));
                }
            }
            foreach (Action a in due) a();
        }

        internal static void Post<T>(T value)
        {
            lock (gate)
                queue.Add(() =>
                {
                    List<Delegate> listeners;
                    lock (gate) listeners = new List<Delegate>(callbacks);
                    foreach (Delegate d in listeners)
                        if (d is Action<T> a) a(value);
                });
        }

        internal static SteamAPICall_t Call(object result)
        {
            lock (gate)
            {
                ulong id = nextCall++;
                results[id] = result;
                return new SteamAPICall_t(id);
            }
        }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID() { return new AppId_t(SteamAPI.APP_ID); }
    }

    public static class SteamUserStats
    {
        static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
        static readonly Dictionary<string, int> leaderboards = new Dictionary<string, int>();
        static readonly List<string> boardNames = new List<string>();
        static readonly List<string> unstored = new List<string>();
        /// <summary>Told each achievement that is stored, and each score that is uploaded, for the start program's log.</summary>
        public static event Action<string> onAchievementStored;
        public static event Action<int> onScoreUploaded;

        public static bool RequestCurrentStats()
        {
            SteamAPI.Post(new UserStatsReceived_t { m_nGameID = SteamAPI.APP_ID, m_eResult = EResult.k_EResultOK });
            return true;
        }

        public static bool GetAchievement(string name, out bool achieved)
        {
            // A name that was never set gives true here, with achieved false; the real call
            // returns false for a name that the app does not define.
            lock (SteamAPI.gate) achievements.TryGetValue(name, out achieved);
            return true;
        }

        /// <summary>
        /// This always returns an empty string, unlike Steam, which gives the achievement's name,
        /// description or hidden flag for the keys "name", "desc" and "hidden".
        /// </summary>
        public static string GetAchievementDisplayAttribute(string name, string key) { return ""; }

        public static bool SetAchievement(string name)
        {
            lock (SteamAPI.gate)
            {
                if (!achievements.ContainsKey(name)) unstored.Add(name);
                achievements[name] = true;
            }
            return true;
        }

        /// <summary>Sends what was set since the last store: an achievement-stored callback for each.</summary>
        public static bool StoreStats()
        {
            List<string> stored;
            lock (SteamAPI.gate)
            {
                stored = new List<string>(unstored);
                unstored.Clear();
            }
            // Only achievement-stored callbacks are posted here; the real StoreStats also posts a
            // UserStatsStored_t once the store completes.
            foreach (string name in stored)
            {
                onAchievementStored?.Invoke(name);
                SteamAPI.Post(new UserAchievementStored_t { m_nGameID = SteamAPI.APP_ID, m_rgchAchievementName = name });
            }
            return true;
        }

        public static bool ResetAllStats(bool achievementsToo)
        {
            lock (SteamAPI.gate) if (achievementsToo) { achievements.Clear(); unstored.Clear(); }
            return true;
        }

        /// <summary>
        /// Any name is found here, and an unknown one is made on the spot; the real FindLeaderboard
        /// reports not found for a missing board, and only FindOrCreateLeaderboard makes one.
        /// </summary>
        public static SteamAPICall_t FindLeaderboard(string name)
        {
            lock (SteamAPI.gate)
            {
                if (!boardNames.Contains(name)) boardNames.Add(name);
                return SteamAPI.Call(new LeaderboardFindResult_t
                {
                    m_hSteamLeaderboard = new SteamLeaderboard_t((ulong)boardNames.IndexOf(name) + 1),
                    m_bLeaderboardFound = 1
                });
            }
        }

        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t board, ELeaderboardUploadScoreMethod method, int score, int[] details, int detailCount)
        {
            lock (SteamAPI.gate)
            {
                string name = board.m_SteamLeaderboard == 0 ? null : boardNames[(int)board.m_SteamLeaderboard - 1];
                int best;
                bool had = name != null && leaderboards.TryGetValue(name, out best);
                // Keep best: the stored score changes only when the new one beats it.
                bool changed = name != null && (!had || score > leaderboards[name]);
                if (changed) leaderboards[name] = score;
                onScoreUploaded?.Invoke(score);
                // The upload method and the details are ignored, and the ranks are fixed, whereas
                // Steam applies the method and reports real global ranks.
                return SteamAPI.Call(new LeaderboardScoreUploaded_t
                {
                    m_bSuccess = (byte)(name != null ? 1 : 0), m_bScoreChanged = (byte)(changed ? 1 : 0),
                    m_hSteamLeaderboard = board, m_nScore = score, m_nGlobalRankNew = 1, m_nGlobalRankPrevious = had ? 1 : 0
                });
            }
        }
    }

    public class Callback<T>
    {
        public static Callback<T> Create(Action<T> handler)
        {
            lock (SteamAPI.gate) SteamAPI.callbacks.Add(handler);
            return new Callback<T>();
        }
    }

    public class CallResult<T>
    {
        public void Set(SteamAPICall_t call, Action<T, bool> handler)
        {
            lock (SteamAPI.gate) SteamAPI.calls[call.m_SteamAPICall] = r => handler((T)r, false);
        }
    }
}
