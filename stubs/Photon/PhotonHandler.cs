// Stand-in for PUN's PhotonHandler: the object PhotonNetwork creates to deliver callbacks on the main thread, in its Update.
using UnityEngine;

namespace Photon.Pun
{
    public class PhotonHandler : MonoBehaviour
    {
        private void Update()
        {
            PhotonNetwork.Dispatch();
        }

        // The client lives as long as its handler: clearing the world ends it.
        private void OnDestroy()
        {
            PhotonNetwork.Shutdown(this);
        }
    }
}
