// Stand-in for UnityEngine's BoxCollider: a box with its centre and size; the stand-in physics finds no contact.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;
    }
}
