// Stand-in for UnityEngine.SceneManagement.SceneManager (engine core): loads the scenes the player registered.
using EngineStandIn;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Queues every load with Engine, LoadScene with an operation nobody keeps; UnloadSceneAsync
    /// unloads through Engine and marks its operation complete before returning, unlike Unity,
    /// where unloading finishes over later frames.
    /// </summary>
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene> sceneUnloaded;

        public static int sceneCount
        {
            get { return Engine.LoadedScenes().Count; }
        }

        public static Scene GetActiveScene()
        {
            return Engine.ActiveScene;
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (Scene s in Engine.LoadedScenes())
            {
                if (s.name == name)
                {
                    return s;
                }
            }
            return new Scene(0);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Engine.QueueSceneLoad(sceneName, mode, new AsyncOperation());
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.QueueSceneLoad(sceneName, mode, op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.UnloadScene(scene);
            op.Complete();
            return op;
        }

        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (sceneLoaded != null)
            {
                sceneLoaded(scene, mode);
            }
        }

        internal static void RaiseSceneUnloaded(Scene scene)
        {
            if (sceneUnloaded != null)
            {
                sceneUnloaded(scene);
            }
        }

        internal static void ClearEvents()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
        }
    }
}
