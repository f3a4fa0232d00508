// Stand-in for UnityEngine's LODGroup: forcing a level of detail switches no renderers, as nothing is drawn.
namespace UnityEngine
{
    public class LODGroup : Component
    {
        public bool enabled = true;

        public void ForceLOD(int index)
        {
        }
    }
}
