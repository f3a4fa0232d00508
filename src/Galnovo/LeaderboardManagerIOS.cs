#if UNITY_SWITCH
using n = NintendoSDK;
#endif
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Galnovo
{
    public class LeaderboardManagerIOS : LeaderboardManager
    {
        public override void Init()
        {
            throw new NotImplementedException();
        }

        public override void AddScore(uint board, BasePlayerHandle.PlayerId playerId, uint score, Action<bool> callback, ulong additionalData = 0)
        {
            throw new NotImplementedException();
        }

        public override void GetTopWorldRanking(uint board, uint count, BasePlayerHandle.PlayerId playerId, Action<List<LeaderboardRow>, bool> callback)
        {
            throw new NotImplementedException();
        }

        public override void GetBottomWorldRanking(uint board, uint count, BasePlayerHandle.PlayerId playerId, Action<List<LeaderboardRow>, bool> callback)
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

        public override void GetRankingAround(uint board, uint aroundCount, BasePlayerHandle.PlayerId playerId, Action<List<LeaderboardRow>, bool> callback)
        {
            throw new NotImplementedException();
        }
    }
};
