// Stand-in for UnityEngine.AudioSettings (engine audio): the audio clock follows the engine's real-time clock.
namespace UnityEngine
{
    public sealed class AudioSettings
    {
        public static double dspTime
        {
            get { return Time.realtimeSinceStartup; }
        }
    }
}
