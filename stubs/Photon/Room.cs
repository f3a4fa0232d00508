// Stand-in for Photon.Realtime.Room: the room the client is in, held by the in-process cloud (see PhotonNetwork).
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Pun;

namespace Photon.Realtime
{
    public class Room : RoomInfo
    {
        internal RoomOptions m_options;
        internal int m_nextActorNumber = 1;
        internal int m_emptySince = -1;
        private bool m_isOpen;

        internal Room(string name, RoomOptions options) : base(name)
        {
            m_options = options;
            MaxPlayers = options.MaxPlayers;
            m_isOpen = options.IsOpen;
            if (options.CustomRoomProperties != null)
            {
                PhotonNetwork.Merge(CustomProperties, options.CustomRoomProperties);
            }
        }

        public Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();
        public int MasterClientId { get; internal set; }

        public override int PlayerCount
        {
            get { return Players.Count; }
        }

        public override bool IsOpen
        {
            get { return m_isOpen; }
            // Only the field changes here; PUN also sends the new value to the server so the
            // room's other clients see it.
            set { m_isOpen = value; }
        }

        // Merges the values (a null value removes its key) and reports the change to OnRoomPropertiesUpdate.
        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            if (this != PhotonNetwork.CurrentRoom)
            {
                return false;
            }
            // An empty table is still merged and reported, returning true here; PUN returns false
            // for it.
            Hashtable changed = PhotonNetwork.Merge(CustomProperties, propertiesToSet);
            PhotonNetwork.Enqueue(() => PhotonNetwork.Call<IInRoomCallbacks>(t => t.OnRoomPropertiesUpdate(changed)));
            return true;
        }

        internal bool HasActivePlayer()
        {
            foreach (Player player in Players.Values)
            {
                if (!player.IsInactive)
                {
                    return true;
                }
            }
            return false;
        }

        internal RoomInfo ToLobbyInfo()
        {
            RoomInfo info = new RoomInfo(Name);
            info.PlayerCount = PlayerCount;
            info.MaxPlayers = MaxPlayers;
            info.IsOpen = IsOpen;
            if (m_options.CustomRoomPropertiesForLobby != null)
            {
                foreach (string key in m_options.CustomRoomPropertiesForLobby)
                {
                    if (CustomProperties.ContainsKey(key))
                    {
                        info.CustomProperties[key] = CustomProperties[key];
                    }
                }
            }
            return info;
        }
    }
}
