// Stand-in for UnityEngine.Time (engine core): a simulated clock that advances a fixed step each frame.
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Unscaled length of every frame.</summary>
        internal const float FrameStep = 1f / 60f;

        private static float scale = 1f;

        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }

        public static float unscaledTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }

        /// <summary>
        /// Advances by the fixed frame step on each Advance here, not by wall-clock time as in
        /// Unity.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }

        public static float timeSinceLevelLoad
        {
            get { return time - levelLoadTime; }
        }

        internal static float levelLoadTime;

        public static int frameCount { get; internal set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        /// <summary>
        /// Same as time in this stub; Unity's fixedTime moves in fixedDeltaTime steps.
        /// </summary>
        public static float fixedTime
        {
            get { return time; }
        }

        /// <summary>
        /// Not smoothed here, unlike Unity.
        /// </summary>
        public static float smoothDeltaTime
        {
            get { return deltaTime; }
        }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        internal static void Reset()
        {
            scale = 1f;
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = levelLoadTime = 0f;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
        }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = FrameStep;
            deltaTime = FrameStep * scale;
            unscaledTime += FrameStep;
            realtimeSinceStartup += FrameStep;
            time += deltaTime;
        }
    }
}
