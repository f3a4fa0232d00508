/*
 * Steam WS variant of the achievement manager. UnlockAchievement and ResetAchievement set or clear
 * one achievement through SteamUserStats and raise m_bStoreStats so that the stats are stored
 * later. ReportProgresse throws NotImplementedException and Init does nothing.
 */
using Steamworks;
using UnityEngine;
using System;


namespace Galnovo
{ 
    public class AchievementManagerSteamWS : AchievementManager
    {
        #region steamcore private variables 

        private bool m_IsInitialized; // Have we called Request stats and received the callback?
        private bool m_bStatsValid; // Is Steam Loaded? if no, can't get stats, obviously
        private bool m_bRequestedStats; // Have we Requested Stats

        private bool m_bStoreStats; // Should we store Stats this frame?
        protected Callback<UserStatsReceived_t> m_UserStatsReceived;

        #endregion

        #region override functions

        public override void ReportProgresse(string achievementId, float progress, BasePlayerHandle.PlayerId ident)
        {
            throw new NotImplementedException();
        }

        public override void UnlockAchievement(string achievementId, BasePlayerHandle.PlayerId ident)
        {
            // The check only logs an error and then falls through, so the Steam call below runs
            // either way.
            if (!m_IsInitialized || !m_bStatsValid)
            {
                Log.Error("Steam WS stats not initialized. Can't push achievement.");
            }

            SteamUserStats.SetAchievement(achievementId);
            // SetAchievement alone changes the stats only inside the Steam client, and a
            // StoreStats call is needed to upload them. This flag records that such a call is
            // still pending.
            m_bStoreStats = true;
        }

        /// <summary>
        /// The reverse of UnlockAchievement: it clears one achievement by id, with the same
        /// readiness log and the same store flag.
        /// </summary>
        public void ResetAchievement(string achievementId)
        {
            if (!m_IsInitialized || !m_bStatsValid)
            {
                Log.Error("Steam WS stats not initialized. Can't reset achievement.");
            }

            SteamUserStats.ClearAchievement(achievementId);
            m_bStoreStats = true;
        }

        public override void Init()
        {
        }

        #endregion
    }
};
