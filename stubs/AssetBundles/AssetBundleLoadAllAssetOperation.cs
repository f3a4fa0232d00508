// Stand-in for the AssetBundle Manager's AssetBundleLoadAllAssetOperation: done at once, with the assets found under data/bundles or none.
namespace AssetBundles
{
    public class AssetBundleLoadAllAssetOperation : AssetBundleLoadOperation
    {
        private readonly UnityEngine.Object[] m_assets;

        public AssetBundleLoadAllAssetOperation(UnityEngine.Object[] assets = null)
        {
            m_assets = assets ?? new UnityEngine.Object[0];
        }

        public override bool IsDone()
        {
            return true;
        }

        public UnityEngine.Object[] GetAssets()
        {
            return m_assets;
        }
    }
}
