using Steamworks;
using UnityEngine;
using System;
using Galnovo;

namespace Galnovo
{
    /// <summary>
    /// Steam achievements. Stats are requested in Update once Steam is running, and changes are
    /// stored on the next frame.
    /// </summary>
    public class AchievementManagerSteam : AchievementManager
    {
        #region steamcore private variables 

        private bool m_IsInitialized; // Have we called Request stats and received the callback?
        private bool m_bStatsValid; // Is Steam Loaded? if no, can't get stats, obviously
        private  bool m_bRequestedStats; // Have we Requested Stats

        private bool m_bStoreStats; // Should we store Stats this frame?
        protected Callback<UserStatsReceived_t> m_UserStatsReceived;

        #endregion

        #region override functions

        public override void ReportProgresse(string achievementId, float progress, BasePlayerHandle.PlayerId ident)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The log does not stop the unlock: the SetAchievement call goes ahead even when stats
        /// have not arrived yet.
        /// </summary>
        public override void UnlockAchievement(string achievementId, BasePlayerHandle.PlayerId ident)
        {
            if (!m_bStatsValid)
            {
                Log.Error("Steam stats not initialized. Can't push achievement.");
            }

            // When the app id is 480, this fixed achievement name is used and the given id is
            // ignored.
            if ((SteamUtils.GetAppID()).m_AppId == 480)
            {
                SteamUserStats.SetAchievement("ACH_WIN_ONE_GAME");
            }
            else
            {
                SteamUserStats.SetAchievement(achievementId);
            }
            // Stored in the next Update and not at once, so several unlocks in one frame share one
            // StoreStats call.
            m_bStoreStats = true;
        }

        public void ResetAchievement(string achievementId)
        {
            if (!m_bStatsValid)
            {
                Log.Error("Steam stats not initialized. Can't reset achievement.");
            }

            // Also goes on past an error log, like the unlock path.
            SteamUserStats.ClearAchievement(achievementId);
            m_bStoreStats = true;
        }

        public override void Init()
        {
        }

        #endregion


        #region unity defaults

        /// <summary>
        /// Protected so instances come only through the singleton setup.
        /// </summary>
        protected AchievementManagerSteam()
        {
            m_IsInitialized = false;
            m_bStatsValid = false;
            m_bRequestedStats = false;
        }

        private void Update()
        {
            // Nothing runs until SteamManager has started, so unlocks made earlier only set the
            // store flag.
            if (!SteamManager.Initialized)
                return;
            if (!m_IsInitialized)
            {
                // Registered once; registering again would add a second listener.
                m_IsInitialized = true;
                m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
                m_bStatsValid = false;
                m_bRequestedStats = false;
            }
            if (!m_bRequestedStats)
            {
                // Is Steam Loaded? if no, can't get stats, obviously
                m_bRequestedStats = SteamUserStats.RequestCurrentStats();
            }
            // Should Check if the stats are loaded though, but since we can't unlock achs if they're not this is more of a streamlined approach.
            if (m_bStoreStats)
            {
                // store stats
                SteamUserStats.StoreStats();
                // Cleared whatever StoreStats returns, so a failed store is not retried unless
                // there is another change.
                m_bStoreStats = false;
            }
        }

        /// <summary>
        /// A failed result leaves m_bStatsValid false, and with the request already made this
        /// Update never asks again.
        /// </summary>
        private void OnUserStatsReceived(UserStatsReceived_t pCallback)
        {
            // we may get callbacks for other games' stats arriving, ignore them
            if ((ulong)new CGameID(SteamUtils.GetAppID()) == pCallback.m_nGameID)
            {
                if (EResult.k_EResultOK == pCallback.m_eResult)
                {
                    m_bStatsValid = true;
                }
            }
        }

        #endregion
    }
}
