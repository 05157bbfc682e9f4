// Stand-in for UnityEngine.TextureWrapMode (engine rendering).
namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }
}
