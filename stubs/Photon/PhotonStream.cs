// Stand-in for Photon.Pun.PhotonStream: an ordered list of values; a writing stream collects them, a reading one hands them back in order.
using System.Collections.Generic;

namespace Photon.Pun
{
    public class PhotonStream
    {
        private readonly List<object> m_data;
        private int m_readIndex;

        public PhotonStream(bool write, object[] incomingData)
        {
            IsWriting = write;
            m_data = incomingData != null ? new List<object>(incomingData) : new List<object>();
        }

        public bool IsWriting { get; private set; }

        public void SendNext(object obj)
        {
            m_data.Add(obj);
        }

        public object ReceiveNext()
        {
            return m_data[m_readIndex++];
        }
    }
}
