/*
 * Wraps the shared leaderboard service for race times, mapping each grand prix and track pair to a
 * board number and acting for the player at config index 0. Each public request checks for a
 * service instance, starts an asynchronous query, and routes the reply through a private callback
 * that adapts rows to the caller's delegate. World leaderboards chain two queries: rows around the
 * player first, then a top list sized by the player's rank. Board-row query failures answer with
 * empty results and dispatch CONNECTION_LOST through a static relay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Galnovo;
using Galnovo.Relays;

public static class GkLeaderboardManager
{
    public enum Event
    {
        NONE,
        CONNECTION_LOST,
    }
    public delegate void WorldRecord(int grandPrixId, int trackId, TimeSpan time, bool isSuccess);
    public delegate void BoardRowsWithPlayer(uint board, LeaderboardManager.LeaderboardRow playerRow, List<LeaderboardManager.LeaderboardRow> rows);
    public delegate void BoardRows(uint board, List<LeaderboardManager.LeaderboardRow> rows);

    #region Public methods

    /// <summary>
    /// Adds the score to the leaderboard.
    /// </summary>
    public static void AddScore(int grandPrixId, int trackId, int time, uint encodedCombination)
    {
        // Without a service instance the score is dropped and no caller is told.
        if (LeaderboardManager.Instance == null)
        {
            return;
        }

        uint board = GetBoard(grandPrixId, trackId);

        // Scores are always submitted for the player at config index 0.
        BasePlayerHandle.PlayerId playerId = GameConfigurator.Instance.GetPlayerConfig(0).PlayerId;

        // The time goes in as an unsigned score; a negative int wraps to a large value through the
        // unchecked cast.
        LeaderboardManager.Instance.AddScore(board, playerId, (uint)time, null, encodedCombination);
    }

    /// <summary>
    /// Gets the world leaderboard rows for the top row only.
    /// </summary>
    public static void GetWorldRecord(int grandPrixId, int trackId, WorldRecord callback)
    {
        // Without a service the callback still fires, reporting a zero time and failure, so
        // callers need no separate check.
        if (LeaderboardManager.Instance == null)
        {
            callback(grandPrixId, trackId, new TimeSpan(), false);
            return;
        }

        uint board = GetBoard(grandPrixId, trackId);

        BasePlayerHandle.PlayerId playerId = GameConfigurator.Instance.GetPlayerConfig(0).PlayerId;

        LeaderboardManager.Instance.GetTopWorldRanking(board, 1, playerId, (List<LeaderboardManager.LeaderboardRow> rows, bool success) =>
        {
            GetWorldRecordCallback(grandPrixId, trackId, callback, rows, success);
        });
    }

    /// <summary>
    /// Gets the world leaderboard rows with the right info on player rank.
    /// </summary>
    public static void GetWorldLeaderboardRows(int grandPrixId, int trackId, BoardRowsWithPlayer callback)
    {
        if (LeaderboardManager.Instance == null)
        {
            callback(GetBoard(grandPrixId, trackId), new LeaderboardManager.LeaderboardRow(), new List<LeaderboardManager.LeaderboardRow>());
            return;
        }

        uint board = GetBoard(grandPrixId, trackId);

        BasePlayerHandle.PlayerId playerId = GameConfigurator.Instance.GetPlayerConfig(0).PlayerId;

        // The first query fetches rows around the player; GetWorldLeaderboardRowsSequel then
        // decides which top list to add.
        LeaderboardManager.Instance.GetRankingAround(board, 2, playerId, (List<LeaderboardManager.LeaderboardRow> rows, bool success) =>
        {
            GetWorldLeaderboardRowsSequel(board, callback, rows, success);
        });
    }

    /// <summary>
    /// Gets the friend leaderboard rows with the right info on player rank.
    /// </summary>
    public static void GetFriendLeaderboardRows(int grandPrixId, int trackId, BoardRows callback)
    {
        if (LeaderboardManager.Instance == null)
        {
            callback(GetBoard(grandPrixId, trackId), new List<LeaderboardManager.LeaderboardRow>());
            return;
        }

        uint board = GetBoard(grandPrixId, trackId);

        BasePlayerHandle.PlayerId playerId = GameConfigurator.Instance.GetPlayerConfig(0).PlayerId;

        // Friend rows reach the caller unchanged, in the order the service returns them.
        LeaderboardManager.Instance.GetFriendsRanking(board, playerId, (List<LeaderboardManager.LeaderboardRow> rows, bool success) =>
        {
            GetFriendRankingCallback(board, callback, rows, success);
        });
    }

    /// <summary>
    /// register chooses between adding and removing the listener on the shared relay.
    /// </summary>
    public static void RegisterEventListener(Action<Event> callback, bool register)
    {
        m_eventRelay.RegisterListener(callback, register);
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Packs four tracks per grand prix into one board number, e.g. grand prix 2, track 3 gives
    /// 2*4+3 = 11; pairs stay distinct only while trackId is 0 to 3, and negative results wrap
    /// through the uint cast.
    /// </summary>
    public static uint GetBoard(int grandPrixId, int trackId)
    {
        return (uint)(grandPrixId * 4 + trackId);
    }

    /// <summary>
    /// Gets the world record.
    /// </summary>
    private static void GetWorldRecordCallback(int grandPrixId, int trackId, WorldRecord callback, List<LeaderboardManager.LeaderboardRow> playerRows, bool isSuccess)
    {
        // On success, any row count other than exactly one yields a zero time while the callback
        // still reports success; one row with data 83500 becomes 83.5 seconds.
        if ( isSuccess)
        {
            // We use TimeSpan.FromMilliseconds() to convert LeaderboardManager.LeaderboardRow.data into TimeSpan, since (double)(int)((uint)x) will bring back initial integer x.
            TimeSpan time = (playerRows.Count != 1)? new TimeSpan() : TimeSpan.FromMilliseconds((int)playerRows[0].data);

            if (callback != null)
            {
                callback(grandPrixId, trackId, time, true);
            }
            return;
        }

        // This path only logs on failure; unlike the board-row queries it dispatches no
        // CONNECTION_LOST event.
        Galnovo.Log.Error("Callback unsucessful : GetWorldRecordCallback", null);
        if (callback != null)
        {
            callback(grandPrixId, trackId, new TimeSpan(), false);
        }
    }

    /// <summary>
    /// Gets the world leaderboard rows sequel.
    /// </summary>
    private static void GetWorldLeaderboardRowsSequel(uint board, BoardRowsWithPlayer callback, List<LeaderboardManager.LeaderboardRow> aroundRows, bool isSuccess)
    {
        // Failure is reported three ways: listeners get CONNECTION_LOST, the error is logged, and
        // the caller receives empty results.
        if (isSuccess == false)
        {
            DispatchEvent(Event.CONNECTION_LOST);
            Galnovo.Log.Error("Callback unsucessful : GetWorldLeaderboardRowsSequel", null);
            callback(board, new LeaderboardManager.LeaderboardRow(), new List<LeaderboardManager.LeaderboardRow>());
            return;
        }

        PlayerConfig playerConfig = GameConfigurator.Instance.GetPlayerConfig(0);

        // The default row keeps rank 0 when the player is not among the around rows, which sends
        // the flow into the top-7 branch below.
        LeaderboardManager.LeaderboardRow playerRow = new LeaderboardManager.LeaderboardRow();
        playerRow.rank = 0;
        string playerOnlineId = playerConfig.PlayerHandle.GetOnlineId();

        // Rows are matched by the player's online id against playerUniqueId; the first match wins.
        for (int iRow = 0; iRow < aroundRows.Count; iRow++)
        {
            if (aroundRows[iRow].playerUniqueId == playerOnlineId)
            {
                playerRow = aroundRows[iRow];
                break;
            }
        }

        BasePlayerHandle.PlayerId playerId = playerConfig.PlayerId;

        // If player is in top 5.
        if (playerRow.rank <= 5)
        {
            LeaderboardManager.Instance.GetTopWorldRanking(board, 7, playerId, (List<LeaderboardManager.LeaderboardRow> rows, bool success) =>
            {
                GetTop7WorldRankingCallback(board, callback, playerRow, rows, success);
            });
        }
        else
        {
            LeaderboardManager.Instance.GetTopWorldRanking(board, 4, playerId, (List<LeaderboardManager.LeaderboardRow> rows, bool success) =>
            {
                GetTop4WorldRankingAndConcatCallback(board, callback, playerRow, aroundRows, rows, success);
            });
        }
    }

    /// <summary>
    /// Passes on the top 7 world ranking.
    /// </summary>
    private static void GetTop7WorldRankingCallback(uint board, BoardRowsWithPlayer callback, LeaderboardManager.LeaderboardRow playerRow, List<LeaderboardManager.LeaderboardRow> rows, bool isSuccess)
    {
        if (isSuccess == false)
        {
            DispatchEvent(Event.CONNECTION_LOST);
            Galnovo.Log.Error("Callback unsuccessful : GetTop7WorldRanking", null);
            callback(board, new LeaderboardManager.LeaderboardRow(), new List<LeaderboardManager.LeaderboardRow>());
            return;
        }

        callback(board, playerRow, rows);
    }

    /// <summary>
    /// Gets the top4 world ranking and attach player direct neighbours.
    /// </summary>
    private static void GetTop4WorldRankingAndConcatCallback(uint board, BoardRowsWithPlayer callback, LeaderboardManager.LeaderboardRow playerRow, List<LeaderboardManager.LeaderboardRow> aroundRows, List<LeaderboardManager.LeaderboardRow> rows, bool isSuccess)
    {
        if (isSuccess == false)
        {
            DispatchEvent(Event.CONNECTION_LOST);
            Galnovo.Log.Error("Callback unsuccessful : GetTop4WorldRankingAndConcat", null);
            callback(board, new LeaderboardManager.LeaderboardRow(), new List<LeaderboardManager.LeaderboardRow>());
            return;
        }

        // Around rows already in the top 4 are dropped by playerUniqueId and the rest appended, so
        // the list runs top rows first; if the around rows held ranks 4 to 6, the result lists
        // ranks 1 to 6 once each.
        aroundRows = GetListWithoutDuplicates(aroundRows, rows);
        rows.AddRange(aroundRows);
        callback(board, playerRow, rows);
    }

    /// <summary>
    /// Gets the friend ranking.
    /// </summary>
    private static void GetFriendRankingCallback(uint board, BoardRows callback, List<LeaderboardManager.LeaderboardRow> friends, bool isSuccess)
    {
        if (isSuccess == false)
        {
            DispatchEvent(Event.CONNECTION_LOST);
            Galnovo.Log.Error("Callback unsucessful : GetFriendRankingCallback", null);
            callback(board, new List<LeaderboardManager.LeaderboardRow>());
            return;
        }
        callback(board, friends);
    }

    /// <summary>
    /// Gets the list without duplicates.
    /// </summary>
    private static List<LeaderboardManager.LeaderboardRow> GetListWithoutDuplicates(List<LeaderboardManager.LeaderboardRow> listToCheck, List<LeaderboardManager.LeaderboardRow> listForComparison)
    {
        // Keeps listToCheck order; each row is compared against comparison rows until a match, so
        // duplicates inside listToCheck itself survive, and the cost is the product of the two
        // counts.
        List<LeaderboardManager.LeaderboardRow> result = new List<LeaderboardManager.LeaderboardRow>();

        for (int index1 = 0; index1 < listToCheck.Count; index1++)
        {
            bool isDuplicate = false;
            for (int index2 = 0; index2 < listForComparison.Count && !isDuplicate; index2++)
            {
                if (listToCheck[index1].playerUniqueId == listForComparison[index2].playerUniqueId)
                {
                    isDuplicate = true;
                }
            }

            if (!isDuplicate)
            {
                result.Add(listToCheck[index1]);
            }
        }
        return result;
    }

    /// <summary>
    /// Dispatches the event.
    /// </summary>
    private static void DispatchEvent(Event evt)
    {
        m_eventRelay.Dispatch(evt);
    }

    /// <summary>
    /// One relay for the whole class, shared by every caller and built with the ForceSynchronous
    /// flag.
    /// </summary>
    private static Relay<Event> m_eventRelay = new Relay<Event>(Relay.Flags.ForceSynchronous);
    #endregion
}
