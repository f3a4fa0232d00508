/*
 * Maps the leaderboard contract onto Steam leaderboards named "TimeTrial_" plus the board number,
 * sorted ascending and displayed as milliseconds. Every operation first goes through
 * FindLeaderboard, which caches each found handle by board number, so only the first request for a
 * board waits on FindOrCreateLeaderboard. Queries then go through Download, which turns downloaded
 * entries into LeaderboardRow values for the caller's callback, while AddScore uploads instead.
 * Results arrive through Steam CallResult handlers, which fire only when Steam callbacks are run.
 */
using Steamworks;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Galnovo
{
    /// <summary>
    /// Steam leaderboard manager
    /// </summary>
    public class LeaderboardManagerSteam : LeaderboardManager
    {
        /// <summary>
        /// Number of int details stored per entry: the low and high 32-bit halves of the 64-bit
        /// additionalData.
        /// </summary>
        private const int NB_DETAILS = 2;

        /// <summary>
        /// Handle cache keyed by board number. It is filled only on a successful find, so a failed
        /// lookup is retried on the next call for that board.
        /// </summary>
        private readonly Dictionary<uint, SteamLeaderboard_t> m_leaderboards = new Dictionary<uint, SteamLeaderboard_t>();

        /// <summary>
        /// Times: the lowest score ranks first and each user keeps their best. additionalData goes
        /// in the entry's two details.
        /// </summary>
        public override void AddScore(uint board, BasePlayerHandle.PlayerId playerId, uint score, Action<bool> callback, ulong additionalData = 0)
        {
            FindLeaderboard(board, (SteamLeaderboard_t leaderboard, bool found) =>
            {
                if (!found)
                {
                    callback?.Invoke(false);
                    return;
                }
                // Splits additionalData into its low and high halves; for example,
                // 0x0000000500000003 gives details {3, 5}. The int casts keep the bits, so a half
                // of 0xFFFFFFFF is stored as -1, and Download restores it to the same bits.
                int[] details = { (int)(additionalData & 0xFFFFFFFF), (int)(additionalData >> 32) };
                // KeepBest keeps the user's existing entry when it is already better under the
                // ascending sort. A score above int.MaxValue becomes negative through the cast in
                // the default unchecked context.
                SteamAPICall_t call = SteamUserStats.UploadLeaderboardScore(leaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, (int)score, details, NB_DETAILS);
                CallResult<LeaderboardScoreUploaded_t>.Create().Set(call, (LeaderboardScoreUploaded_t result, bool ioFailure) =>
                {
                    // Success requires the call to complete without I/O failure and Steam to
                    // report the upload as done, where a nonzero m_bSuccess means done.
                    callback?.Invoke(!ioFailure && result.m_bSuccess != 0);
                });
            });
        }

        /// <summary>
        /// aroundCount rows above the player and as many below.
        /// </summary>
        public override void GetRankingAround(uint board, uint aroundCount, BasePlayerHandle.PlayerId playerId, Action<List<LeaderboardRow>, bool> callback)
        {
            // The range is relative to the user. With aroundCount 3 it asks for -3 to 3: the
            // user's row plus up to three rows on each side, at most seven in all.
            Download(board, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, -(int)aroundCount, (int)aroundCount, callback);
        }

        public override void GetTopWorldRanking(uint board, uint count, BasePlayerHandle.PlayerId playerId, Action<List<LeaderboardRow>, bool> callback)
        {
            // Global ranks start at 1, so count 10 asks for ranks 1 through 10.
            Download(board, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, (int)count, callback);
        }

        public override void GetFriendsRanking(uint board, BasePlayerHandle.PlayerId playerId, Action<List<LeaderboardRow>, bool> callback)
        {
            // Steam ignores the range for friends requests, so 0, 0 still fetches every friend's
            // entry along with the user's own.
            Download(board, ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends, 0, 0, callback);
        }

        public override void Init()
        {
        }

        /// <summary>
        /// The player's own row; a player with no score gets a failed answer.
        /// </summary>
        public override void GetUserRanking(uint board, BasePlayerHandle.PlayerId playerId, Action<LeaderboardRow, bool> callback)
        {
            // An around-user range of 0 to 0 yields at most the user's own row. When the user has
            // no entry, Steam returns no rows.
            Download(board, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, 0, 0, (List<LeaderboardRow> rows, bool success) =>
            {
                // Success requires exactly one row. Otherwise a default LeaderboardRow is passed,
                // so callers must check the bool before using the row.
                callback(rows.Count == 1 ? rows[0] : new LeaderboardRow(), success && rows.Count == 1);
            });
        }

		public override void GetBottomWorldRanking(uint board, uint count, BasePlayerHandle.PlayerId playerId, Action<List<LeaderboardRow>, bool> callback)
        {
            // The board is looked up first only to learn its entry count. Download then repeats
            // the lookup, and on success the cache answers that second lookup at once.
            FindLeaderboard(board, (SteamLeaderboard_t leaderboard, bool found) =>
            {
                // With total 100 and count 10 the range is 91 to 100. If count exceeds total, the
                // start drops to zero or below. If the board was not found, total is 0 and
                // Download reports the result of its own lookup.
                int total = found ? SteamUserStats.GetLeaderboardEntryCount(leaderboard) : 0;
                Download(board, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, total - (int)count + 1, total, callback);
            });
        }

        /// <summary>
        /// Calls back synchronously on a cache hit, and otherwise later from the Steam call result.
        /// When found is false, the handle passed must not be used.
        /// </summary>
        private void FindLeaderboard(uint board, Action<SteamLeaderboard_t, bool> callback)
        {
            SteamLeaderboard_t leaderboard;
            if (m_leaderboards.TryGetValue(board, out leaderboard))
            {
                callback(leaderboard, true);
                return;
            }
            // Steam applies the ascending sort and millisecond display only when it creates the
            // board. An existing board keeps its own settings, and lower times rank higher under
            // ascending sort.
            SteamAPICall_t call = SteamUserStats.FindOrCreateLeaderboard("TimeTrial_" + board, ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeTimeMilliSeconds);
            CallResult<LeaderboardFindResult_t>.Create().Set(call, (LeaderboardFindResult_t result, bool ioFailure) =>
            {
                bool found = !ioFailure && result.m_bLeaderboardFound != 0;
                if (found)
                {
                    // Caching the handle here means later calls for this board skip the network
                    // round trip entirely.
                    m_leaderboards[board] = result.m_hSteamLeaderboard;
                }
                callback(result.m_hSteamLeaderboard, found);
            });
        }

        /// <summary>
        /// The meaning of the range depends on the request: absolute ranks for global, offsets from
        /// the user for around-user, and ignored for friends.
        /// </summary>
        private void Download(uint board, ELeaderboardDataRequest request, int rangeStart, int rangeEnd, Action<List<LeaderboardRow>, bool> callback)
        {
            FindLeaderboard(board, (SteamLeaderboard_t leaderboard, bool found) =>
            {
                if (!found)
                {
                    callback(new List<LeaderboardRow>(), false);
                    return;
                }
                SteamAPICall_t call = SteamUserStats.DownloadLeaderboardEntries(leaderboard, request, rangeStart, rangeEnd);
                CallResult<LeaderboardScoresDownloaded_t>.Create().Set(call, (LeaderboardScoresDownloaded_t result, bool ioFailure) =>
                {
                    List<LeaderboardRow> rows = new List<LeaderboardRow>();
                    // An I/O failure stops the loop before any entry is read, so a failed download
                    // yields an empty list with false.
                    for (int i = 0; !ioFailure && i < result.m_cEntryCount; i++)
                    {
                        LeaderboardEntry_t entry;
                        int[] details = new int[NB_DETAILS];
                        // Entries that fail to read are skipped, so rows can be shorter than
                        // m_cEntryCount while success is still true.
                        if (SteamUserStats.GetDownloadedLeaderboardEntry(result.m_hSteamLeaderboardEntries, i, out entry, details, NB_DETAILS))
                        {
                            LeaderboardRow row = new LeaderboardRow();
                            row.player = SteamFriends.GetFriendPersonaName(entry.m_steamIDUser);
                            row.playerUniqueId = entry.m_steamIDUser.ToString();
                            row.rank = (uint)entry.m_nGlobalRank;
                            row.data = (uint)entry.m_nScore;
                            // Rebuilds the 64-bit value that AddScore split: details {3, 5} gives
                            // 3 | (5 << 32). The (uint) casts keep a negative half from
                            // sign-extending into the high bits.
                            row.secondaryData = (uint)details[0] | ((ulong)(uint)details[1] << 32);
                            rows.Add(row);
                        }
                    }
                    callback(rows, !ioFailure);
                });
            });
        }
	}
};
