// Stand-in for Photon.Pun.PhotonView: a network id for a GameObject, and the components it observes.
using System.Collections.Generic;
using UnityEngine;

namespace Photon.Pun
{
    public class PhotonView : MonoBehaviour
    {
        private int m_viewId;

        public List<Component> ObservedComponents = new List<Component>();

        public int ViewID
        {
            get { return m_viewId; }
            set
            {
                PhotonNetwork.UnregisterView(this);
                m_viewId = value;
                PhotonNetwork.RegisterView(this);
            }
        }

        // No other client exists to be told of the new owner.
        public void TransferOwnership(int newOwnerId)
        {
        }

        private void OnDestroy()
        {
            PhotonNetwork.UnregisterView(this);
        }
    }
}
