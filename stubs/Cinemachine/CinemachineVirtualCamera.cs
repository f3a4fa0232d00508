// Stand-in for Cinemachine's CinemachineVirtualCamera: keeps its targets and priority; nothing is drawn.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour, ICinemachineCamera
    {
        public Transform Follow { get; set; }

        public Transform LookAt { get; set; }

        public int Priority { get; set; } = 10;
    }
}
