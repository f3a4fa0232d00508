// Stand-in for the AssetBundle Manager sample's level operation: the level is loaded by name through SceneManager, as no bundle holds it.
using UnityEngine;

namespace AssetBundles
{
    public class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
    {
        private readonly AsyncOperation m_request;

        public AssetBundleLoadLevelOperation(AsyncOperation request)
        {
            m_request = request;
        }

        public override bool IsDone()
        {
            return m_request == null || m_request.isDone;
        }
    }
}
