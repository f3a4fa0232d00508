/*
 * PS4 leaderboard manager for the LeaderboardManager contract. Each of its seven overrides (Init,
 * AddScore, GetUserRanking, GetRankingAround, GetTopWorldRanking, GetBottomWorldRanking and
 * GetFriendsRanking) throws NotImplementedException, so none of them ever invokes the callback it
 * receives.
 */
using UnityEngine;
using System;
using Sony.PS4.Security.ScreenShot;
using Sony.NP.Leaderboards;
using System.Collections.Generic;
using Sony.NP;
using Sony.NP.Core;

namespace Galnovo
{
    public class LeaderboardManagerPS4 : LeaderboardManager
    {
        /// <summary>
        /// Control leaves through the exception before any callback could run. Callers waiting on
        /// one of these callbacks therefore see the exception synchronously instead of a false
        /// result.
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

        public override void GetUserRanking(uint board, BasePlayerHandle.PlayerId playerId, Action<LeaderboardRow, bool> callback)
        {
			throw new NotImplementedException();
        }

        public override void Init()
        {
            throw new NotImplementedException();
        }

        public override void GetBottomWorldRanking(uint board, uint count, BasePlayerHandle.PlayerId playerId, Action<List<LeaderboardRow>, bool> callback)
        {
            throw new NotImplementedException();
        }
    }
};
