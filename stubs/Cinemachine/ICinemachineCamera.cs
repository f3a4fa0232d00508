// Stand-in for Cinemachine's ICinemachineCamera: a virtual camera, with its priority and its targets.
using UnityEngine;

namespace Cinemachine
{
    public interface ICinemachineCamera
    {
        int Priority { get; set; }
        Transform Follow { get; set; }
        Transform LookAt { get; set; }
    }
}
