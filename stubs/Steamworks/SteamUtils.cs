// Stand-in for Steamworks.NET's SteamUtils: the app id comes from the SteamAppId environment variable, as Steam sets it for a launched game.
using System;

namespace Steamworks
{
    public static class SteamUtils
    {
        public static AppId_t GetAppID()
        {
            uint appId;
            uint.TryParse(Environment.GetEnvironmentVariable("SteamAppId"), out appId);
            return new AppId_t(appId);
        }
    }
}
