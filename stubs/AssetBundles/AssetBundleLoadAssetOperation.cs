// Stand-in for the AssetBundle Manager sample's AssetBundleLoadAssetOperation: no bundle exists, so it is done at once and finds no asset.
namespace AssetBundles
{
    public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        public override bool Update()
        {
            return false;
        }

        public override bool IsDone()
        {
            return true;
        }

        public T GetAsset<T>() where T : UnityEngine.Object
        {
            return null;
        }
    }
}
