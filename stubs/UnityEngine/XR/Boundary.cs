// Stand-in for UnityEngine.Experimental.XR.Boundary (engine VR play area): present only so the namespace exists.
namespace UnityEngine.Experimental.XR
{
    public static class Boundary
    {
    }
}
