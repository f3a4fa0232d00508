// Stand-in for UnityEngine's LODGroup: which level of detail is forced (no renderers are switched, as nothing is drawn).
namespace UnityEngine
{
    public class LODGroup : Component
    {
        private int m_forcedLod = -1;

        public bool enabled = true;

        public void ForceLOD(int index)
        {
            m_forcedLod = index;
        }
    }
}
