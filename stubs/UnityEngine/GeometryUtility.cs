// Stand-in for UnityEngine's GeometryUtility: a camera's view frustum and the box-against-frustum test.
namespace UnityEngine
{
    public static class GeometryUtility
    {
        // Left, right, bottom, top, near and far, each with its normal pointing into the frustum.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Transform t = camera.transform;
            Vector3 position = t.position;
            Vector3 forward = t.forward;
            Vector3 right = t.right;
            Vector3 up = t.up;
            float halfHeight = Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfWidth = halfHeight * camera.aspect;

            return new Plane[]
            {
                new Plane(Vector3.Cross(up, forward - right * halfWidth), position),
                new Plane(Vector3.Cross(forward + right * halfWidth, up), position),
                new Plane(Vector3.Cross(forward - up * halfHeight, right), position),
                new Plane(Vector3.Cross(right, forward + up * halfHeight), position),
                new Plane(forward, position + forward * camera.nearClipPlane),
                new Plane(-forward, position + forward * camera.farClipPlane),
            };
        }

        // The box is outside when its corner farthest along a plane's normal is behind that plane.
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (Plane plane in planes)
            {
                Vector3 extents = bounds.extents;
                Vector3 corner = bounds.center + new Vector3(
                    plane.normal.x >= 0 ? extents.x : -extents.x,
                    plane.normal.y >= 0 ? extents.y : -extents.y,
                    plane.normal.z >= 0 ? extents.z : -extents.z);
                if (plane.GetDistanceToPoint(corner) < 0)
                    return false;
            }
            return true;
        }
    }
}
