// Stand-in for Photon.Realtime.RoomInfo: a room as the lobby lists it (only the lobby properties are shown).
using ExitGames.Client.Photon;

namespace Photon.Realtime
{
    public class RoomInfo
    {
        internal RoomInfo(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public virtual int PlayerCount { get; internal set; }
        public int MaxPlayers { get; internal set; }
        public virtual bool IsOpen { get; set; }
        public Hashtable CustomProperties { get; internal set; } = new Hashtable();
        public bool RemovedFromList { get; internal set; }
    }
}
