// Stand-in for Photon.Pun.PhotonMessageInfo: who sent a message, from which view, at which server time.
using Photon.Realtime;

namespace Photon.Pun
{
    public struct PhotonMessageInfo
    {
        private readonly int m_timestamp;

        public PhotonMessageInfo(Player player, int timestamp, PhotonView view)
        {
            Sender = player;
            m_timestamp = timestamp;
            photonView = view;
        }

        public Player Sender { get; private set; }
        public PhotonView photonView { get; private set; }

        public double SentServerTime
        {
            get { return m_timestamp / 1000.0; }
        }
    }
}
