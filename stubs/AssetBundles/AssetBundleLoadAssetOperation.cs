// Stand-in for the AssetBundle Manager sample's AssetBundleLoadAssetOperation: done at once, with the asset found under data/bundles or none.
namespace AssetBundles
{
    public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        private readonly UnityEngine.Object m_asset;

        public AssetBundleLoadAssetOperation(UnityEngine.Object asset = null)
        {
            m_asset = asset;
        }

        public override bool IsDone()
        {
            return true;
        }

        public T GetAsset<T>() where T : UnityEngine.Object
        {
            return m_asset as T;
        }
    }
}
