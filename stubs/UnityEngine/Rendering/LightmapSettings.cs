// Stand-in for UnityEngine.LightmapSettings (engine rendering): the scene's lightmaps kept as state.
namespace UnityEngine
{
    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];

        public static LightmapsMode lightmapsMode { get; set; } = LightmapsMode.NonDirectional;

        public static LightProbes lightProbes { get; set; }
    }
}
