// Stand-in for UnityEngine's MeshTopology: how a mesh's indices are read.
namespace UnityEngine
{
    public enum MeshTopology
    {
        Points = 5,
    }
}
