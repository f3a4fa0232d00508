// Stand-in for Steamworks.NET's SteamUser: the desktop user, whose id is made once and kept in a file under Application.persistentDataPath.
using System.IO;
using UnityEngine;

namespace Steamworks
{
    public static class SteamUser
    {
        private const ulong IndividualAccountBase = 0x0110000100000000ul;

        private static string s_idPath;
        private static CSteamID s_id;

        public static CSteamID GetSteamID()
        {
            string path = Path.Combine(Application.persistentDataPath, "steam_user_id");
            if (path == s_idPath)
                return s_id;

            ulong id;
            // Steamworks.NET asks the Steam client; here a missing or unparsable file gets a new
            // random id.
            if (!File.Exists(path) || !ulong.TryParse(File.ReadAllText(path).Trim(), out id))
            {
                id = IndividualAccountBase | (uint)System.Random.Shared.Next(1, int.MaxValue);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, id.ToString());
            }
            s_idPath = path;
            s_id = new CSteamID(id);
            return s_id;
        }
    }
}
