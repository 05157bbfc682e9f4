// Stand-in for UnityEngine.AssetBundleCreateRequest (engine asset packages): a bundle load, finished as soon as it starts.
namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        private readonly AssetBundle bundle;

        internal AssetBundleCreateRequest(AssetBundle bundle)
        {
            this.bundle = bundle;
            SetDone();
        }

        public AssetBundle assetBundle
        {
            get { return bundle; }
        }
    }
}
