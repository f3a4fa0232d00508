// Stand-in for Cinemachine's CinemachineVirtualCamera: keeps its targets and priority (nothing is rendered, so no brain blends it).
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour, ICinemachineCamera
    {
        [SerializeField] private int m_Priority = 10;
        [SerializeField] private Transform m_Follow;
        [SerializeField] private Transform m_LookAt;

        public int Priority
        {
            get { return m_Priority; }
            set { m_Priority = value; }
        }

        public Transform Follow
        {
            get { return m_Follow; }
            set { m_Follow = value; }
        }

        public Transform LookAt
        {
            get { return m_LookAt; }
            set { m_LookAt = value; }
        }
    }
}
