// Stand-in for the AssetBundle Manager's AssetBundleLoadAllAssetOperation: no bundle exists, so it is done at once and finds no assets.
namespace AssetBundles
{
    public class AssetBundleLoadAllAssetOperation : AssetBundleLoadOperation
    {
        public override bool Update()
        {
            return false;
        }

        public override bool IsDone()
        {
            return true;
        }

        public UnityEngine.Object[] GetAssets()
        {
            return new UnityEngine.Object[0];
        }
    }
}
