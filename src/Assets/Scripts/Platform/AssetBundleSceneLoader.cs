/*
 * Loads scenes held in the "scenes" asset bundle, which Initialize reads from
 * StreamingAssets/asset_bundles into memory and loads asynchronously. Initialize has to run first,
 * because StartSceneLoad and IsLoadComplete both read the bundle request. A scene requested before
 * the bundle is ready waits in sceneToLoad, and its load starts on the first IsLoadComplete poll
 * after the bundle finishes. Activation is held back until FinishSceneLoad.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Platform
{
    public class AssetBundleSceneLoader : AbstractSceneLoader
    {
        protected string ASSET_BUNDLE_NAME = "scenes";

        private AssetBundleCreateRequest resultAssetBundle;

        public AssetBundleSceneLoader() { }

        public override void Initialize()
        {
            LoadBundle();
        }

        public override void StartSceneLoad(string sceneName)
        {
            IsLoading = true;
            sceneToLoad = sceneName;

            if (resultAssetBundle.isDone)
            {
                LoadScene();
            }
        }

        protected void LoadScene()
        {
            if (sceneToLoad != null)
            {
                loadAsyncOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneToLoad);
                loadAsyncOperation.completed += OnComplete;
                loadAsyncOperation.allowSceneActivation = false;
                // Clearing the name keeps later IsLoadComplete polls from starting the same load
                // again.
                sceneToLoad = null;
            }
        }

        public override void FinishSceneLoad()
        {
            loadAsyncOperation.allowSceneActivation = true;
        }

        public override bool IsLoadComplete()
        {
            if (!resultAssetBundle.isDone)
            {
                return false;
            }

            LoadScene();

            // Unity holds progress at 0.9 once loading is done while allowSceneActivation is
            // false, so 0.9 here means ready to activate.
            return (loadAsyncOperation.progress >= 0.9f);
        }

        private void LoadBundle()
        {            
            string assetBundleFolderPath = Path.Combine(Application.streamingAssetsPath, "asset_bundles");
            string assetBundleFilePath = Path.Combine(assetBundleFolderPath, ASSET_BUNDLE_NAME);

            byte[] bundleBytes = File.ReadAllBytes(assetBundleFilePath);

            resultAssetBundle = AssetBundle.LoadFromMemoryAsync(bundleBytes);
        }
    }
}
