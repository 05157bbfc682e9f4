// Stand-in for UnityEngine.AssetBundle (engine asset packages): the bundle format is unreadable here, so a bundle loads empty.
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private AssetBundle()
        {
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            AssetBundle bundle = null;
            if (File.Exists(path))
            {
                bundle = new AssetBundle();
                bundle.name = Path.GetFileName(path);
            }
            return new AssetBundleCreateRequest(bundle);
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            return new AssetBundleCreateRequest(binary != null ? new AssetBundle() : null);
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            return new T[0];
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }
}
