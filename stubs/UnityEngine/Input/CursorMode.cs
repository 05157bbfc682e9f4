// Stand-in for UnityEngine.CursorMode (engine input).
namespace UnityEngine
{
    public enum CursorMode
    {
        Auto = 0,
        ForceSoftware = 1
    }
}
