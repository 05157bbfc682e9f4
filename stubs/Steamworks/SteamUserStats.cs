// Stand-in for Steamworks.SteamUserStats (Steam client API): leaderboards kept in leaderboards.json in the store folder that STEAM_STANDIN_WORKSHOP names (in memory when it is unset); only the local user ever posts.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private sealed class Board
        {
            public string Name;
            public ELeaderboardSortMethod Sort;
            public Dictionary<ulong, int> Scores = new Dictionary<ulong, int>();
        }

        private static List<Board> boards;
        private static string boardsPath;
        private static readonly Dictionary<ulong, List<LeaderboardEntry_t>> downloads = new Dictionary<ulong, List<LeaderboardEntry_t>>();
        private static ulong nextDownload = 1;

        private static string FilePath
        {
            get { return WorkshopStore.Root == null ? null : Path.Combine(WorkshopStore.Root, "leaderboards.json"); }
        }

        private static List<Board> Boards
        {
            get
            {
                if (boards == null || boardsPath != FilePath)
                {
                    string path = FilePath;
                    boardsPath = path;
                    boards = path != null && File.Exists(path)
                        ? JsonConvert.DeserializeObject<List<Board>>(File.ReadAllText(path))
                        : new List<Board>();
                }
                return boards;
            }
        }

        private static void Save()
        {
            string path = FilePath;
            if (path != null)
            {
                Directory.CreateDirectory(WorkshopStore.Root);
                File.WriteAllText(path, JsonConvert.SerializeObject(Boards));
            }
        }

        private static Board Get(SteamLeaderboard_t leaderboard)
        {
            int index = (int)leaderboard.m_SteamLeaderboard - 1;
            return index >= 0 && index < Boards.Count ? Boards[index] : null;
        }

        private static SteamAPICall_t Find(string name, bool create, ELeaderboardSortMethod sort)
        {
            SteamAPI.TestIfAvailableClient();
            int index = Boards.FindIndex(b => b.Name == name);
            if (index < 0 && create)
            {
                Boards.Add(new Board { Name = name, Sort = sort });
                Save();
                index = Boards.Count - 1;
            }
            LeaderboardFindResult_t result = new LeaderboardFindResult_t();
            result.m_bLeaderboardFound = (byte)(index >= 0 ? 1 : 0);
            result.m_hSteamLeaderboard = new SteamLeaderboard_t(index >= 0 ? (ulong)index + 1 : 0);
            return CallbackQueue.QueueCallResult(result);
        }

        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            return Find(pchLeaderboardName, false, ELeaderboardSortMethod.k_ELeaderboardSortMethodNone);
        }

        public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
        {
            return Find(pchLeaderboardName, true, eLeaderboardSortMethod);
        }

        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            SteamAPI.TestIfAvailableClient();
            Board board = Get(hSteamLeaderboard);
            LeaderboardScoreUploaded_t result = new LeaderboardScoreUploaded_t();
            result.m_hSteamLeaderboard = hSteamLeaderboard;
            result.m_nScore = nScore;
            if (board != null)
            {
                int old;
                bool had = board.Scores.TryGetValue(SteamUser.LocalSteamID, out old);
                bool better = board.Sort == ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending ? nScore < old : nScore > old;
                if (!had || better || eLeaderboardUploadScoreMethod != ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest)
                {
                    board.Scores[SteamUser.LocalSteamID] = nScore;
                    result.m_bScoreChanged = 1;
                    Save();
                }
                result.m_bSuccess = 1;
            }
            return CallbackQueue.QueueCallResult(result);
        }

        private static List<LeaderboardEntry_t> Ranked(Board board)
        {
            List<KeyValuePair<ulong, int>> scores = new List<KeyValuePair<ulong, int>>(board.Scores);
            scores.Sort((a, b) => board.Sort == ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending ? a.Value.CompareTo(b.Value) : b.Value.CompareTo(a.Value));
            List<LeaderboardEntry_t> entries = new List<LeaderboardEntry_t>();
            for (int i = 0; i < scores.Count; i++)
            {
                entries.Add(new LeaderboardEntry_t { m_steamIDUser = new CSteamID(scores[i].Key), m_nGlobalRank = i + 1, m_nScore = scores[i].Value });
            }
            return entries;
        }

        /// <summary>Global: ranks rangeStart..rangeEnd (from 1); around the user: offsets from the user's rank; friends: the local user only (no friends).</summary>
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            SteamAPI.TestIfAvailableClient();
            Board board = Get(hSteamLeaderboard);
            List<LeaderboardEntry_t> all = board == null ? new List<LeaderboardEntry_t>() : Ranked(board);
            List<LeaderboardEntry_t> chosen = new List<LeaderboardEntry_t>();
            int me = all.FindIndex(e => e.m_steamIDUser.m_SteamID == SteamUser.LocalSteamID);
            foreach (LeaderboardEntry_t e in all)
            {
                int rank = e.m_nGlobalRank;
                bool take;
                switch (eLeaderboardDataRequest)
                {
                    case ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal:
                        take = rank >= nRangeStart && rank <= nRangeEnd;
                        break;
                    case ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser:
                        take = me >= 0 && rank - (me + 1) >= nRangeStart && rank - (me + 1) <= nRangeEnd;
                        break;
                    default:
                        take = e.m_steamIDUser.m_SteamID == SteamUser.LocalSteamID;
                        break;
                }
                if (take)
                {
                    chosen.Add(e);
                }
            }
            ulong handle = nextDownload++;
            downloads[handle] = chosen;
            LeaderboardScoresDownloaded_t result = new LeaderboardScoresDownloaded_t();
            result.m_hSteamLeaderboard = hSteamLeaderboard;
            result.m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(handle);
            result.m_cEntryCount = chosen.Count;
            return CallbackQueue.QueueCallResult(result);
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            List<LeaderboardEntry_t> entries;
            pLeaderboardEntry = new LeaderboardEntry_t();
            if (!downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out entries) || index < 0 || index >= entries.Count)
            {
                return false;
            }
            pLeaderboardEntry = entries[index];
            return true;
        }

        public static int GetLeaderboardEntryCount(SteamLeaderboard_t hSteamLeaderboard)
        {
            Board board = Get(hSteamLeaderboard);
            return board == null ? 0 : board.Scores.Count;
        }
    }
}
