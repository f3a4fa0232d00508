// Stand-in for UnityEngine's Renderer: its materials, shadow settings and world bounds; nothing is drawn.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material m_material;
        private bool m_materialIsOwn;

        public bool enabled = true;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        public bool receiveShadows = true;

        public Material sharedMaterial
        {
            get
            {
                return m_material;
            }
            set
            {
                m_material = value;
                m_materialIsOwn = false;
            }
        }

        // The first read copies the shared material, so changes made through it stay on this renderer.
        public Material material
        {
            get
            {
                if (!m_materialIsOwn && m_material != null)
                {
                    m_material = new Material(m_material);
                    m_materialIsOwn = true;
                }
                return m_material;
            }
            set
            {
                m_material = value;
                m_materialIsOwn = value != null;
            }
        }

        // The world box around the mesh of the MeshFilter beside this renderer.
        // Renderers here hold one material: the array is a copy, as in Unity.
        public Material[] materials
        {
            get { return m_material != null ? new Material[] { material } : new Material[0]; }
            set { material = value.Length > 0 ? value[0] : null; }
        }

        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                if (filter == null || filter.sharedMesh == null)
                    return new Bounds(transform.position, Vector3.zero);

                Bounds local = filter.sharedMesh.bounds;
                Bounds world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                for (int i = 0; i < 8; ++i)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1);
                    world.Encapsulate(transform.TransformPoint(local.center + Vector3.Scale(local.extents, corner)));
                }
                return world;
            }
        }
    }
}
