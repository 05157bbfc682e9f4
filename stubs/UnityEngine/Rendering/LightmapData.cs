// Stand-in for UnityEngine.LightmapData (engine rendering): one lightmap's textures.
namespace UnityEngine
{
    public sealed class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
    }
}
