// Stand-in for UnityEngine.RuntimeInitializeLoadType (engine core).
namespace UnityEngine
{
    public enum RuntimeInitializeLoadType
    {
        AfterSceneLoad = 0,
        BeforeSceneLoad = 1
    }
}
