// Stand-in for Photon.Realtime.RoomOptions: the settings a room is created with (ttls in milliseconds, -1 = forever).
using ExitGames.Client.Photon;

namespace Photon.Realtime
{
    public class RoomOptions
    {
        public byte MaxPlayers;
        public bool IsOpen = true;
        public int PlayerTtl;
        public int EmptyRoomTtl;
        public Hashtable CustomRoomProperties;
        public string[] CustomRoomPropertiesForLobby;
    }
}
