// Stand-in for Steamworks.NET's SteamUserStats: the user's achievements and the game's leaderboards, held in memory.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly HashSet<string> s_achieved = new HashSet<string>();
        private static readonly Dictionary<string, ulong> s_leaderboardIds = new Dictionary<string, ulong>();
        private static readonly List<Leaderboard> s_leaderboards = new List<Leaderboard>();
        private static readonly List<List<Entry>> s_downloads = new List<List<Entry>>();

        private sealed class Entry
        {
            public CSteamID User;
            public int Rank;
            public int Score;
            public int[] Details;
        }

        private sealed class Leaderboard
        {
            public ELeaderboardSortMethod SortMethod;
            public readonly List<Entry> Entries = new List<Entry>();

            public bool IsBetter(int score, int than)
            {
                return SortMethod == ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending ? score > than : score < than;
            }

            // Entries in rank order; equal scores keep the order they were set in.
            public void Sort()
            {
                List<Entry> sorted = new List<Entry>(Entries);
                Entries.Clear();
                foreach (Entry entry in sorted)
                {
                    int index = Entries.FindIndex(other => IsBetter(entry.Score, other.Score));
                    Entries.Insert(index < 0 ? Entries.Count : index, entry);
                }
                for (int i = 0; i < Entries.Count; ++i)
                    Entries[i].Rank = i + 1;
            }
        }

        public static bool RequestCurrentStats()
        {
            UserStatsReceived_t result = new UserStatsReceived_t();
            result.m_nGameID = (ulong)new CGameID(SteamUtils.GetAppID());
            result.m_eResult = EResult.k_EResultOK;
            SteamAPI.Post(result);
            return true;
        }

        /// <summary>
        /// Always adds the name and returns true in this stub, unlike Steam, which returns false
        /// for a name the app does not define or before the user's stats have been received.
        /// </summary>
        public static bool SetAchievement(string name)
        {
            s_achieved.Add(name);
            return true;
        }

        public static bool GetAchievement(string name, out bool achieved)
        {
            achieved = s_achieved.Contains(name);
            return true;
        }

        public static bool ClearAchievement(string name)
        {
            s_achieved.Remove(name);
            return true;
        }

        /// <summary>
        /// Returns true and posts nothing in this stub, unlike Steam, which sends the stats to the
        /// server and answers with a UserStatsStored_t callback.
        /// </summary>
        public static bool StoreStats()
        {
            return true;
        }

        public static SteamAPICall_t FindOrCreateLeaderboard(string leaderboardName, ELeaderboardSortMethod sortMethod, ELeaderboardDisplayType displayType)
        {
            ulong id;
            if (!s_leaderboardIds.TryGetValue(leaderboardName, out id))
            {
                s_leaderboards.Add(new Leaderboard { SortMethod = sortMethod });
                id = (ulong)s_leaderboards.Count;
                s_leaderboardIds[leaderboardName] = id;
            }
            LeaderboardFindResult_t result = new LeaderboardFindResult_t();
            result.m_hSteamLeaderboard = new SteamLeaderboard_t(id);
            result.m_bLeaderboardFound = 1;
            return SteamAPI.PostCallResult(result);
        }

        public static int GetLeaderboardEntryCount(SteamLeaderboard_t hSteamLeaderboard)
        {
            return s_leaderboards[(int)hSteamLeaderboard.m_SteamLeaderboard - 1].Entries.Count;
        }

        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod scoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            Leaderboard board = s_leaderboards[(int)hSteamLeaderboard.m_SteamLeaderboard - 1];
            CSteamID user = SteamUser.GetSteamID();
            Entry entry = board.Entries.Find(e => e.User.m_SteamID == user.m_SteamID);
            bool changed = entry == null || scoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate || board.IsBetter(nScore, entry.Score);
            if (changed)
            {
                if (entry == null)
                {
                    entry = new Entry { User = user };
                    board.Entries.Add(entry);
                }
                else
                {
                    // A changed score ranks after the scores equal to it that were there before.
                    board.Entries.Remove(entry);
                    board.Entries.Add(entry);
                }
                entry.Score = nScore;
                entry.Details = new int[cScoreDetailsCount];
                if (pScoreDetails != null)
                    System.Array.Copy(pScoreDetails, entry.Details, cScoreDetailsCount);
                board.Sort();
            }
            // Only m_bSuccess is set in this stub; Steam also fills in whether the score changed,
            // the score, the new and previous global ranks and the leaderboard handle.
            LeaderboardScoreUploaded_t result = new LeaderboardScoreUploaded_t();
            result.m_bSuccess = 1;
            return SteamAPI.PostCallResult(result);
        }

        /// <summary>
        /// Global: ranks nRangeStart to nRangeEnd (from 1). Around the user: from nRangeStart to
        /// nRangeEnd places around the user's own (nothing when the user has no score). Friends:
        /// the user and their friends.
        /// </summary>
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            Leaderboard board = s_leaderboards[(int)hSteamLeaderboard.m_SteamLeaderboard - 1];
            CSteamID user = SteamUser.GetSteamID();
            List<Entry> entries = new List<Entry>();
            if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends)
            {
                HashSet<ulong> friends = new HashSet<ulong> { user.m_SteamID };
                int friendCount = SteamFriends.GetFriendCount(EFriendFlags.k_EFriendFlagImmediate);
                for (int i = 0; i < friendCount; ++i)
                    friends.Add(SteamFriends.GetFriendByIndex(i, EFriendFlags.k_EFriendFlagImmediate).m_SteamID);
                entries = board.Entries.FindAll(e => friends.Contains(e.User.m_SteamID));
            }
            else
            {
                int first = nRangeStart;
                int last = nRangeEnd;
                if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
                {
                    Entry own = board.Entries.Find(e => e.User.m_SteamID == user.m_SteamID);
                    first = own == null ? 1 : own.Rank + nRangeStart;
                    last = own == null ? 0 : own.Rank + nRangeEnd;
                }
                for (int rank = System.Math.Max(first, 1); rank <= last && rank <= board.Entries.Count; ++rank)
                    entries.Add(board.Entries[rank - 1]);
            }
            s_downloads.Add(entries.ConvertAll(e => new Entry { User = e.User, Rank = e.Rank, Score = e.Score, Details = e.Details }));
            // The leaderboard handle in this result is left unset in this stub, unlike Steam,
            // which names the leaderboard the entries came from.
            LeaderboardScoresDownloaded_t result = new LeaderboardScoresDownloaded_t();
            result.m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t((ulong)s_downloads.Count);
            result.m_cEntryCount = entries.Count;
            return SteamAPI.PostCallResult(result);
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            pLeaderboardEntry = new LeaderboardEntry_t();
            List<Entry> entries = s_downloads[(int)hSteamLeaderboardEntries.m_SteamLeaderboardEntries - 1];
            if (index < 0 || index >= entries.Count)
                return false;
            Entry entry = entries[index];
            // m_cDetails is left unset in this stub, unlike Steam, which gives the number of
            // details stored with the entry.
            pLeaderboardEntry.m_steamIDUser = entry.User;
            pLeaderboardEntry.m_nGlobalRank = entry.Rank;
            pLeaderboardEntry.m_nScore = entry.Score;
            if (pDetails != null)
                System.Array.Copy(entry.Details, pDetails, System.Math.Min(System.Math.Min(cDetailsMax, pDetails.Length), entry.Details.Length));
            return true;
        }

        internal static void Reset()
        {
            s_achieved.Clear();
            s_leaderboardIds.Clear();
            s_leaderboards.Clear();
            s_downloads.Clear();
        }
    }
}
