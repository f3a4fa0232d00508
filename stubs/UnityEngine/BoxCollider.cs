// Stand-in for UnityEngine's BoxCollider: a box with its centre and size, whose bounds follow its transform; the
// stand-in physics finds no contact.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        // The world-space box that holds the box's eight corners.
        public override Bounds bounds
        {
            get
            {
                Bounds result = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                    result.Encapsulate(transform.TransformPoint(center + Vector3.Scale(corner, size)));
                }
                return result;
            }
        }
    }
}
