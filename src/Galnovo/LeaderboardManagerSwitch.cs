/*
 * Fills in the LeaderboardManager overrides: Init, score submission and five ranking queries (top,
 * bottom, around the player, friends and single user). Each throws NotImplementedException on
 * entry, so no LeaderboardRow data is produced and the exception propagates to whoever calls it.
 */
using System;
using System.Collections.Generic;

namespace Galnovo
{
    public class LeaderboardManagerSwitch : LeaderboardManager
    {
        /// <summary>
        /// The throw happens before callback could run, so the caller never gets a true or false
        /// result through it, only the exception.
        /// </summary>
        public override void AddScore(uint rankingScoreBoard, BasePlayerHandle.PlayerId playerId, uint score, Action<bool> callback, ulong additionalData)
        {
            throw new NotImplementedException();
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

        /// <summary>
        /// Init fails the same way, so code that initializes this manager gets the exception at
        /// startup.
        /// </summary>
        public override void Init()
        {
            throw new NotImplementedException();
        }

        public override void GetUserRanking(uint board, BasePlayerHandle.PlayerId playerId, Action<LeaderboardRow, bool> callback)
        {
            throw new NotImplementedException();
        }

        public override void GetBottomWorldRanking(uint board, uint count, BasePlayerHandle.PlayerId playerId, Action<List<LeaderboardRow>, bool> callback)
        {
            throw new System.NotImplementedException();
        }
    }
}
