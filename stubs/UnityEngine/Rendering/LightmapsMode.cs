// Stand-in for UnityEngine.LightmapsMode (engine rendering).
namespace UnityEngine
{
    public enum LightmapsMode
    {
        NonDirectional = 0,
        CombinedDirectional = 1
    }
}
