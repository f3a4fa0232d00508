// Stand-in for Photon.Pun.PhotonMessageInfo: the server time a message was sent at.
using Photon.Realtime;

namespace Photon.Pun
{
    public struct PhotonMessageInfo
    {
        private readonly int m_timestamp;

        public PhotonMessageInfo(Player player, int timestamp, PhotonView view)
        {
            m_timestamp = timestamp;
        }

        public double SentServerTime
        {
            get { return m_timestamp / 1000.0; }
        }
    }
}
