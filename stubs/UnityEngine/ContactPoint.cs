// Stand-in for UnityEngine's ContactPoint: where two colliders touch.
namespace UnityEngine
{
    public struct ContactPoint
    {
        public Vector3 point;
    }
}
