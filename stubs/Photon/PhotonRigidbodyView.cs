// Stand-in for Photon.Pun.PhotonRigidbodyView: only its presence and enabled flag are used (a room of one client serializes no view).
using UnityEngine;

namespace Photon.Pun
{
    public class PhotonRigidbodyView : MonoBehaviour
    {
    }
}
