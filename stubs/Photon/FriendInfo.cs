// Stand-in for Photon.Realtime.FriendInfo: whether a user is online and in which room.
namespace Photon.Realtime
{
    public class FriendInfo
    {
        public string UserId { get; internal set; }
        public bool IsOnline { get; internal set; }
        public string Room { get; internal set; }
    }
}
