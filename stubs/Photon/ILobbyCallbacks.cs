// Stand-in for Photon.Realtime.ILobbyCallbacks: lobby callbacks (the room list).
using System.Collections.Generic;

namespace Photon.Realtime
{
    public interface ILobbyCallbacks
    {
        void OnRoomListUpdate(List<RoomInfo> roomList);
    }
}
