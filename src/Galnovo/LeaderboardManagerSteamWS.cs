/*
 * Steam WS leaderboard manager. Init does nothing, and the other six overrides throw
 * NotImplementedException, so no callback passed to them is ever invoked.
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
    public class LeaderboardManagerSteamWS : LeaderboardManager
    {
        /// <summary>
        /// Callers of these methods get the exception synchronously. They must not wait for the
        /// callback, because it is never called on this platform.
        /// </summary>
        public override void AddScore(uint board, BasePlayerHandle.PlayerId playerId, uint score, Action<bool> callback, ulong additionalData = 0)
        {
            throw new NotImplementedException();
        }

        public override void GetRankingAround(uint board, uint aroundCount, BasePlayerHandle.PlayerId playerId, Action<List<LeaderboardRow>, bool> callback)
        {
            throw new NotImplementedException();
        }

        public override void GetTopWorldRanking(uint board, uint count, BasePlayerHandle.PlayerId playerId, Action<List<LeaderboardRow>, bool> callback)
        {
            throw new NotImplementedException();
        }

        public override void GetFriendsRanking(uint board, BasePlayerHandle.PlayerId playerId, Action<List<LeaderboardRow>, bool> callback)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns without doing anything, so initialising the singleton on this platform does not
        /// throw, unlike every query method here.
        /// </summary>
        public override void Init()
        {
        }

        public override void GetUserRanking(uint board, BasePlayerHandle.PlayerId playerId, Action<LeaderboardRow, bool> callback)
        {
            throw new NotImplementedException();
        }

		public override void GetBottomWorldRanking(uint board, uint count, BasePlayerHandle.PlayerId playerId, Action<List<LeaderboardRow>, bool> callback)
        {
            throw new NotImplementedException();
        }
	}
};
