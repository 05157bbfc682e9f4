/*
 * Loads a scene by name directly through Unity's asynchronous scene loading, with no bundle step.
 * StartSceneLoad begins the load with activation held back, IsLoadComplete is true from progress
 * 0.9, and FinishSceneLoad activates the scene. StartSceneLoad must run first, since the others
 * read its operation.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GenericSceneLoader : AbstractSceneLoader
{
    public GenericSceneLoader() { }

    public override void Initialize()
    {
        
    }

    public override void StartSceneLoad(string sceneName)
    {
        IsLoading = true;
        sceneToLoad = sceneName;
        loadAsyncOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneToLoad);
        loadAsyncOperation.completed += OnComplete;
        loadAsyncOperation.allowSceneActivation = false;
    }

    public override void FinishSceneLoad()
    {
        loadAsyncOperation.allowSceneActivation = true;
    }

    public override bool IsLoadComplete()
    {        
        return (loadAsyncOperation.progress >= 0.9f);
    }
}
