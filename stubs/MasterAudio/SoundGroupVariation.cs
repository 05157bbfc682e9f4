// Stand-in for DarkTonic.MasterAudio.SoundGroupVariation (one playable clip of a group; playing is kept as state only).
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    [RequireComponent(typeof(AudioSource))]
    public class SoundGroupVariation : MonoBehaviour
    {
        internal bool IsPlaying { get; private set; }

        public AudioSource VarAudio
        {
            get { return GetComponent<AudioSource>(); }
        }

        public void Stop(bool stopEndDetection = false, bool skipLinked = false)
        {
            IsPlaying = false;
        }

        internal void Play()
        {
            IsPlaying = true;
        }
    }
}
