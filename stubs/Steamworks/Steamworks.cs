// Stand-in of Steamworks.NET, written for this project: it does the platform's work in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Steamworks
{
    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultInvalidParam = 8
    }

    public enum EFriendFlags
    {
        k_EFriendFlagImmediate
    }

    public enum EPersonaState
    {
        k_EPersonaStateOffline,
        k_EPersonaStateOnline
    }

    public enum AudioPlayback_Status
    {
        k_EAudioIdle,
        k_EAudioPlaying,
        k_EAudioPaused
    }

    public enum ELeaderboardUploadScoreMethod
    {
        k_ELeaderboardUploadScoreMethodKeepBest,
        k_ELeaderboardUploadScoreMethodForceUpdate
    }

    public enum ELeaderboardDataRequest
    {
        k_ELeaderboardDataRequestGlobal,
        k_ELeaderboardDataRequestGlobalAroundUser
    }

    public struct AppId_t
    {
        public uint m_AppId;
    }

    public struct SteamAPICall_t
    {
        public ulong m_handle;
    }

    public struct SteamLeaderboard_t
    {
        public ulong m_handle;
    }

    public struct SteamLeaderboardEntries_t
    {
        public ulong m_handle;
    }

    public struct CGameID
    {
        private ulong m_GameID;

        public CGameID(AppId_t appId)
        {
            m_GameID = appId.m_AppId;
        }

        public static explicit operator ulong(CGameID id)
        {
            return id.m_GameID;
        }
    }

    public struct CSteamID
    {
        public ulong m_SteamID;

        public CSteamID(ulong id)
        {
            m_SteamID = id;
        }

        public override bool Equals(object obj)
        {
            return obj is CSteamID other && other == this;
        }

        public override int GetHashCode()
        {
            return m_SteamID.GetHashCode();
        }

        public override string ToString()
        {
            return m_SteamID.ToString();
        }

        public static bool operator ==(CSteamID a, CSteamID b)
        {
            return a.m_SteamID == b.m_SteamID;
        }

        public static bool operator !=(CSteamID a, CSteamID b)
        {
            return a.m_SteamID != b.m_SteamID;
        }
    }

    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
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
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    public struct PlaybackStatusHasChanged_t
    {
        public const int k_iCallback = 4001;
    }

    public struct VolumeHasChanged_t
    {
        public float m_flNewVolume;
    }

    public struct NumberOfCurrentPlayers_t
    {
        public byte m_bSuccess;
        public int m_cPlayers;
    }

    public struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }

    public struct LeaderboardScoreUploaded_t
    {
        public byte m_bSuccess;
    }

    public struct LeaderboardScoresDownloaded_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
        public int m_cEntryCount;
    }

    public struct LeaderboardEntry_t
    {
        public CSteamID m_steamIDUser;
        public int m_nGlobalRank;
        public int m_nScore;
    }

    public sealed class Callback<T>
    {
        public static Callback<T> Create(Action<T> handler)
        {
            SteamAPI.s_handlers.Add(handler);
            return new Callback<T>();
        }
    }

    public sealed class CallResult<T>
    {
        private Action<T, bool> m_handler;

        public static CallResult<T> Create(Action<T, bool> handler)
        {
            return new CallResult<T> { m_handler = handler };
        }

        public void Set(SteamAPICall_t call)
        {
            SteamAPI.s_bound[call.m_handle] = m_handler;
        }
    }

    public static class SteamAPI
    {
        internal static bool s_started;
        internal static List<Delegate> s_handlers = new();
        internal static Dictionary<ulong, Delegate> s_bound = new();
        private static List<Action> s_queue = new();
        private static ulong s_lastCall;

        /// <summary>
        /// In this stub Init always succeeds, because Post always returns true; in Steamworks it
        /// returns false when the client is not running.
        /// </summary>
        public static bool Init()
        {
            s_handlers.Clear();
            s_bound.Clear();
            s_queue.Clear();
            SteamUserStats.Reset();
            SteamMusic.Reset();
            s_started = true;
            return SteamUserStats.RequestCurrentStats();
        }

        // Delivers what was posted before this call; anything posted meanwhile waits for the next.
        public static void RunCallbacks()
        {
            Action[] batch = s_queue.ToArray();
            s_queue.Clear();
            Array.ForEach(batch, deliver => deliver());
        }

        // Host hook: the user opens (true) or closes (false) the overlay.
        public static void SetOverlayActive(bool active)
        {
            Post(new GameOverlayActivated_t { m_bActive = (byte)(active ? 1 : 0) });
        }

        internal static bool Post<T>(T data)
        {
            s_queue.Add(() => s_handlers.OfType<Action<T>>().ToList().ForEach(handler => handler(data)));
            return true;
        }

        internal static SteamAPICall_t Complete<T>(T data)
        {
            ulong call = ++s_lastCall;
            s_queue.Add(() =>
            {
                if (s_bound.Remove(call, out Delegate handler))
                    ((Action<T, bool>)handler)(data, false);
            });
            return new SteamAPICall_t { m_handle = call };
        }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID()
        {
            // Fixed at 480 in this stub; in Steamworks it is the ID of the running app.
            return new AppId_t { m_AppId = 480 };
        }
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            // A fixed ID in this stub, unlike Steamworks, which gives the signed-in user's.
            return new CSteamID(76561198012345678);
        }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName()
        {
            // A fixed name in this stub; in Steamworks it is the user's own persona name.
            return "Player";
        }

        public static int GetFriendCount(EFriendFlags flags)
        {
            // Always 0 in this stub, whatever the flags, so friend loops never run; Steamworks
            // counts the user's friends.
            return 0;
        }

        public static CSteamID GetFriendByIndex(int index, EFriendFlags flags)
        {
            return default;
        }

        public static string GetFriendPersonaName(CSteamID id)
        {
            return Me(id) ? GetPersonaName() : "";
        }

        public static EPersonaState GetFriendPersonaState(CSteamID id)
        {
            return Me(id) ? EPersonaState.k_EPersonaStateOnline : EPersonaState.k_EPersonaStateOffline;
        }

        private static bool Me(CSteamID id)
        {
            return id == SteamUser.GetSteamID();
        }
    }

    public static class SteamMusic
    {
        private static AudioPlayback_Status s_status;
        private static float s_volume;

        internal static void Reset()
        {
            s_status = AudioPlayback_Status.k_EAudioIdle;
            s_volume = 1f;
        }

        public static bool BIsEnabled()
        {
            // Always true in this stub; Steamworks reports whether the music service is enabled.
            return true;
        }

        public static AudioPlayback_Status GetPlaybackStatus()
        {
            return s_status;
        }

        public static float GetVolume()
        {
            return s_volume;
        }

        public static void SetVolume(float volume)
        {
            s_volume = volume;
            SteamAPI.Post(new VolumeHasChanged_t { m_flNewVolume = volume });
        }

        // Host hooks: the user starts or pauses the platform player.
        public static void Play()
        {
            s_status = AudioPlayback_Status.k_EAudioPlaying;
            SteamAPI.Post(new PlaybackStatusHasChanged_t());
        }

        public static void Pause()
        {
            s_status = AudioPlayback_Status.k_EAudioPaused;
            SteamAPI.Post(new PlaybackStatusHasChanged_t());
        }
    }

    public static class SteamUserStats
    {
        private sealed class Board : Dictionary<CSteamID, int>
        {
            public string m_name;
        }

        private static Dictionary<string, bool> s_achievements = new();
        private static Dictionary<string, int> s_stats = new();
        private static List<Board> s_boards = new();
        private static List<LeaderboardEntry_t[]> s_downloads = new();

        internal static void Reset()
        {
            s_achievements.Clear();
            s_stats.Clear();
            s_boards.Clear();
            s_downloads.Clear();
        }

        private static ulong GameID()
        {
            return (ulong)new CGameID(SteamUtils.GetAppID());
        }

        public static bool RequestCurrentStats()
        {
            return SteamAPI.Post(new UserStatsReceived_t { m_nGameID = GameID(), m_eResult = EResult.k_EResultOK });
        }

        public static bool StoreStats()
        {
            return SteamAPI.Post(new UserStatsStored_t { m_nGameID = GameID(), m_eResult = EResult.k_EResultOK });
        }

        // The game sets achievements and stats here; the host may fill the store through them too.
        public static bool SetAchievement(string name)
        {
            s_achievements[name] = true;
            return true;
        }

        public static bool SetStat(string name, int data)
        {
            s_stats[name] = data;
            return true;
        }

        public static bool GetAchievement(string name, out bool achieved)
        {
            return s_achievements.TryGetValue(name, out achieved);
        }

        public static bool GetStat(string name, out int data)
        {
            return s_stats.TryGetValue(name, out data);
        }

        public static string GetAchievementDisplayAttribute(string name, string key)
        {
            return key == "name" && s_achievements.ContainsKey(name) ? name : "";
        }

        public static SteamAPICall_t FindLeaderboard(string name)
        {
            Board board = s_boards.Find(b => b.m_name == name);
            if (board == null)
                s_boards.Add(board = new Board { m_name = name });
            ulong handle = (ulong)s_boards.IndexOf(board) + 1;
            // This stub creates a missing board and always reports it found; in Steamworks
            // FindLeaderboard creates nothing and reports a missing board as not found.
            return SteamAPI.Complete(new LeaderboardFindResult_t { m_hSteamLeaderboard = new SteamLeaderboard_t { m_handle = handle }, m_bLeaderboardFound = 1 });
        }

        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t handle, ELeaderboardUploadScoreMethod method, int score, int[] details, int detailCount)
        {
            Board board = s_boards.ElementAtOrDefault((int)handle.m_handle - 1);
            CSteamID user = SteamUser.GetSteamID();
            if (board != null && (!board.TryGetValue(user, out int old) || score > old || method == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate))
            {
                board[user] = score;
            }
            return SteamAPI.Complete(new LeaderboardScoreUploaded_t { m_bSuccess = (byte)(board != null ? 1 : 0) });
        }

        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t handle, ELeaderboardDataRequest request, int start, int end)
        {
            Board board = s_boards.ElementAtOrDefault((int)handle.m_handle - 1) ?? new();
            LeaderboardEntry_t[] rows = board.OrderByDescending(p => p.Value)
                .Select((p, i) => new LeaderboardEntry_t { m_steamIDUser = p.Key, m_nGlobalRank = i + 1, m_nScore = p.Value }).ToArray();
            if (request == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
            {
                int rank = Array.FindIndex(rows, e => e.m_steamIDUser == SteamUser.GetSteamID()) + 1;
                start += rank;
                end = rank == 0 ? 0 : end + rank;
            }
            start = Math.Max(start, 1);
            s_downloads.Add(rows.Skip(start - 1).Take(Math.Min(end, rows.Length) - start + 1).ToArray());
            return SteamAPI.Complete(new LeaderboardScoresDownloaded_t
            {
                m_hSteamLeaderboard = handle,
                m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t { m_handle = (ulong)s_downloads.Count },
                m_cEntryCount = s_downloads[s_downloads.Count - 1].Length
            });
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t handle, int index, out LeaderboardEntry_t entry, int[] details, int detailsMax)
        {
            LeaderboardEntry_t[] rows = s_downloads.ElementAtOrDefault((int)handle.m_handle - 1) ?? new LeaderboardEntry_t[0];
            entry = rows.ElementAtOrDefault(index);
            return index >= 0 && index < rows.Length;
        }
    }
}
