// Stand-in for UnityEngine.Screen (engine display): a 1920x1080 screen whose size and mode SetResolution really changes.
namespace UnityEngine
{
    public static class Screen
    {
        private static int screenWidth = 1920;
        private static int screenHeight = 1080;

        public static int width
        {
            get { return screenWidth; }
        }

        public static int height
        {
            get { return screenHeight; }
        }

        public static bool fullScreen { get; set; } = true;

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static Resolution currentResolution
        {
            get { return MakeResolution(screenWidth, screenHeight); }
        }

        // The modes the (imagined) monitor offers, smallest first.
        public static Resolution[] resolutions
        {
            get
            {
                return new Resolution[]
                {
                    MakeResolution(1280, 720),
                    MakeResolution(1366, 768),
                    MakeResolution(1600, 900),
                    MakeResolution(1920, 1080)
                };
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The new size shows at once in this stub; Unity applies a new resolution only at the
            // end of the frame, so width and height read right after this call are still the old
            // ones there.
            screenWidth = width;
            screenHeight = height;
            fullScreen = fullscreen;
        }

        private static Resolution MakeResolution(int width, int height)
        {
            Resolution resolution = new Resolution();
            resolution.width = width;
            resolution.height = height;
            return resolution;
        }
    }
}
