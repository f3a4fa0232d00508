// Stand-in for Photon.Realtime.Player: an actor of a room, with its custom properties.
using ExitGames.Client.Photon;
using Photon.Pun;

namespace Photon.Realtime
{
    public class Player
    {
        internal Room m_room;
        internal int m_inactiveUntil;

        internal Player(int actorNumber, string nickName, string userId, bool isLocal)
        {
            ActorNumber = actorNumber;
            NickName = nickName;
            UserId = userId;
            IsLocal = isLocal;
        }

        public int ActorNumber { get; internal set; }
        public string NickName { get; set; }
        public string UserId { get; internal set; }
        public bool IsLocal { get; internal set; }
        public bool IsInactive { get; internal set; }
        public Hashtable CustomProperties { get; internal set; } = new Hashtable();

        // Merges the values (a null value removes its key); in a room the change reaches OnPlayerPropertiesUpdate.
        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            Hashtable changed = PhotonNetwork.Merge(CustomProperties, propertiesToSet);
            if (m_room != null && m_room == PhotonNetwork.CurrentRoom)
            {
                Player player = this;
                PhotonNetwork.Enqueue(() => PhotonNetwork.Call<IInRoomCallbacks>(t => t.OnPlayerPropertiesUpdate(player, changed)));
            }
            return true;
        }
    }
}
