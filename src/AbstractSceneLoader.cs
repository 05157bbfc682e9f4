/*
 * Runs an asynchronous scene load through four subclass hooks. LoadSceneCoroutine calls
 * StartSceneLoad, polls IsLoadComplete once per frame, then calls FinishSceneLoad. The subclasses
 * shown attach OnComplete to the load's completed event. OnComplete clears IsLoading and, if
 * UserManager has a return to engagement pending, carries it out once the scene is in.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.SceneManagement;

using Assets.Scripts.UserManagement;

using log4net;

public abstract class AbstractSceneLoader : MonoBehaviour
{
    public static ILog logger = LogManager.GetLogger("SceneLoader");

    protected AsyncOperation loadAsyncOperation = null;
    protected string sceneToLoad = null;

    public bool IsLoading { get; protected set; }

    public abstract void Initialize();
    public abstract void StartSceneLoad(string sceneName);
    public abstract void FinishSceneLoad();
    public abstract bool IsLoadComplete();

    public void LoadScene(string sceneName)
    {
        StartCoroutine(LoadSceneCoroutine(sceneName));
    }

    public IEnumerator LoadSceneCoroutine(string sceneName)
    {
        StartSceneLoad(sceneName);
        while (!IsLoadComplete())
        {
            yield return 0;
        }

        FinishSceneLoad();
    }

    protected void OnComplete(AsyncOperation loadAsyncOp)
    {
        IsLoading = false;

        if (UserManager.Instance.IsReturnToEngagementPending)
        {
            logger.Debug("Scene load complete. ReturnToEngagementPending is set! Calling DoReturnToEngagement.");

            UserManager.Instance.DoReturnToEngagement();
        }
    }
}
