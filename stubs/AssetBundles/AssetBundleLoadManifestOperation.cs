// Stand-in for the AssetBundle Manager sample's AssetBundleLoadManifestOperation: no manifest exists, so it is done at once.
namespace AssetBundles
{
    public class AssetBundleLoadManifestOperation : AssetBundleLoadOperation
    {
        public bool Update()
        {
            return false;
        }

        public override bool IsDone()
        {
            return true;
        }
    }
}
