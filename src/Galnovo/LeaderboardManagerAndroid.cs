/*
 * Android leaderboard manager that overrides score submission, the top, bottom, friends,
 * around-player and single-user ranking queries, and Init. Every body is empty, so the callbacks
 * passed to AddScore and the ranking queries are never invoked. Code awaiting them receives
 * neither rows nor a success flag on this platform.
 */
using System;
using System.Collections.Generic;

namespace Galnovo
{
	public class LeaderboardManagerAndroid : LeaderboardManager
	{
		public override void AddScore(uint board, BasePlayerHandle.PlayerId playerId, uint score, Action<bool> callback, ulong additionalData)
		{
		}

		public override void GetBottomWorldRanking(uint board, uint count, BasePlayerHandle.PlayerId playerId, Action<List<LeaderboardManager.LeaderboardRow>, bool> callback)
		{
		}

		public override void GetFriendsRanking(uint board, BasePlayerHandle.PlayerId playerId, Action<List<LeaderboardManager.LeaderboardRow>, bool> callback)
		{
		}

		public override void GetRankingAround(uint board, uint aroundCount, BasePlayerHandle.PlayerId playerId, Action<List<LeaderboardManager.LeaderboardRow>, bool> callback)
		{
		}

		public override void GetTopWorldRanking(uint board, uint count, BasePlayerHandle.PlayerId playerId, Action<List<LeaderboardManager.LeaderboardRow>, bool> callback)
		{
		}

		public override void GetUserRanking(uint board, BasePlayerHandle.PlayerId playerId, Action<LeaderboardManager.LeaderboardRow, bool> callback)
		{
		}

		public override void Init()
		{
		}
	}
}
