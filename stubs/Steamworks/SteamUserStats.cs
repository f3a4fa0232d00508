// Stand-in for Steamworks.NET's SteamUserStats: the user's achievements, held in memory.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly HashSet<string> s_achieved = new HashSet<string>();

        public static bool RequestCurrentStats()
        {
            UserStatsReceived_t result = new UserStatsReceived_t();
            result.m_nGameID = (ulong)new CGameID(SteamUtils.GetAppID());
            result.m_eResult = EResult.k_EResultOK;
            result.m_steamIDUser = SteamUser.GetSteamID();
            SteamAPI.Post(result);
            return true;
        }

        public static bool SetAchievement(string name)
        {
            s_achieved.Add(name);
            return true;
        }

        public static bool GetAchievement(string name, out bool achieved)
        {
            achieved = s_achieved.Contains(name);
            return true;
        }

        public static bool ClearAchievement(string name)
        {
            s_achieved.Remove(name);
            return true;
        }

        public static bool StoreStats()
        {
            return true;
        }

        public static bool ResetAllStats(bool achievementsToo)
        {
            if (achievementsToo)
                s_achieved.Clear();
            return true;
        }
    }
}
