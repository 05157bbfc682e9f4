// Stand-in for UnityEngine.VR.VRSettings (engine VR, the older name of XRSettings): present only so the namespace exists.
namespace UnityEngine.VR
{
    public static class VRSettings
    {
    }
}
