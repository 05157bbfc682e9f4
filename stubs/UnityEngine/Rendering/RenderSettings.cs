// Stand-in for UnityEngine.RenderSettings (engine rendering): scene lighting settings kept as state.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public static class RenderSettings
    {
        public static AmbientMode ambientMode { get; set; } = AmbientMode.Skybox;

        public static Color ambientLight { get; set; } = new Color(0.212f, 0.227f, 0.259f, 1f);

        public static float ambientIntensity { get; set; } = 1f;

        public static bool fog { get; set; }

        public static Material skybox { get; set; }
    }
}
