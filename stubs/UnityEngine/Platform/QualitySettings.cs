// Stand-in for UnityEngine.QualitySettings (engine graphics quality): settings kept as state; nothing is drawn.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int level;

        public static int antiAliasing { get; set; }

        public static int vSyncCount { get; set; } = 1;

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index)
        {
            level = index;
        }
    }
}
