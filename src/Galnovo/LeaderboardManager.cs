/*
 * Abstract singleton contract for platform leaderboards. Every query is asynchronous and answers
 * through a callback whose bool reports success, with entries delivered as LeaderboardRow values.
 * Boards are chosen by a uint number and players by PlayerId, and each subclass decides how these
 * map to its platform.
 */
using Galnovo.Relays;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Galnovo
{
    /// <summary>
    /// Platform manager for leaderboards.
    /// <para>Similar to Multiplayer, lobbies/leaderboards and their UI are highly dependent on platform.
    /// So it is designed to be dependent on platform.</para>
    /// </summary>
    public abstract class LeaderboardManager : Singleton<LeaderboardManager>
    {
        /// <summary>
        /// One leaderboard entry: the display name, the platform id as a string, the rank, the main
        /// score in data, and a 64-bit extra value in secondaryData.
        /// </summary>
        public struct LeaderboardRow
        {
            public string player;
            public string playerUniqueId;
            public uint rank;
            public uint data;
            public ulong secondaryData;
        };

        protected PlayerHandle m_playerHandle;
        protected bool m_isSuccess;

        public abstract void Init();
        /// <summary>
        /// Uploads score for a player on the given board and reports the outcome through callback.
        /// additionalData is an optional extra value that defaults to 0.
        /// </summary>
        public abstract void AddScore(uint board, BasePlayerHandle.PlayerId playerId, uint score, Action<bool> callback, ulong additionalData = 0);
        public abstract void GetUserRanking(uint board, BasePlayerHandle.PlayerId playerId, Action<LeaderboardRow, bool> callback);
        public abstract void GetRankingAround(uint board, uint aroundCount, BasePlayerHandle.PlayerId playerId, Action<List<LeaderboardRow>, bool> callback);
        public abstract void GetTopWorldRanking(uint board, uint count, BasePlayerHandle.PlayerId playerId, Action<List<LeaderboardRow>, bool> callback);
        public abstract void GetBottomWorldRanking(uint board, uint count, BasePlayerHandle.PlayerId playerId, Action<List<LeaderboardRow>, bool> callback);
        public abstract void GetFriendsRanking(uint board, BasePlayerHandle.PlayerId playerId, Action<List<LeaderboardRow>, bool> callback);
    }
};
