// Stand-in for UnityEngine's WheelCollider: a wheel that keeps its radius and spin; nothing grounds or turns it.
namespace UnityEngine
{
    public class WheelCollider : Collider
    {
        public float radius = 0.5f;
        public float rpm;

        public bool isGrounded
        {
            get { return false; }
        }

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation;
        }
    }
}
