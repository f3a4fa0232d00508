// Stand-in for UnityEngine's Mesh: vertex and index data kept as given; nothing is uploaded or drawn.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Mesh : Object
    {
        private int[] m_indices = new int[0];

        public Vector3[] vertices = new Vector3[0];
        public Color[] colors = new Color[0];
        public IndexFormat indexFormat = IndexFormat.UInt16;
        public Bounds bounds;

        public int vertexCount
        {
            get
            {
                return vertices.Length;
            }
        }

        public void SetIndices(int[] indices, MeshTopology topology, int submesh)
        {
            m_indices = (int[])indices.Clone();
        }

        public int[] GetIndices(int submesh)
        {
            return (int[])m_indices.Clone();
        }

        // A hint to the GPU upload, which does not happen here.
        public void MarkDynamic()
        {
        }
    }
}
