/*
 * Supplies LeaderboardManager overrides for Init, AddScore and the top, bottom, around, friends
 * and user ranking queries. Every one throws NotImplementedException immediately, so none of the
 * callbacks is ever invoked and no LeaderboardRow lists are built.
 */
using System;
using System.Collections.Generic;

namespace Galnovo
{
    public class LeaderboardManagerXBOX : LeaderboardManager
    {
        /// <summary>
        /// The callback is never reached because the exception comes first; success or failure
        /// shows only as the thrown exception.
        /// </summary>
        public override void AddScore(uint board, BasePlayerHandle.PlayerId playerId, uint score, Action<bool> callback, ulong additionalData)
        {
            throw new NotImplementedException();
        }

        public override void GetBottomWorldRanking(uint board, uint count, BasePlayerHandle.PlayerId playerId, Action<List<LeaderboardRow>, bool> callback)
        {
            throw new System.NotImplementedException();
        }

        public override void GetFriendsRanking(uint board, BasePlayerHandle.PlayerId playerId, Action<List<LeaderboardRow>, bool> callback)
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

        public override void GetUserRanking(uint board, BasePlayerHandle.PlayerId playerId, Action<LeaderboardRow, bool> callback)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Calling Init here throws as well, so setup code using this manager fails at that point.
        /// </summary>
        public override void Init()
        {
            throw new NotImplementedException();
        }
    }
}
