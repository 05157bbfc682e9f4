// Stand-in for UnityEngine.TextureFormat (engine rendering).
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4,
        ARGB32 = 5,
        DXT5 = 12
    }
}
