// Stand-in for UnityEngine.AudioSource (engine audio): clip, settings and playing state kept; no sound is made.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's AudioSource, this one has no pitch, Pause, UnPause or PlayOneShot.
    /// </summary>
    public sealed class AudioSource : AudioBehaviour
    {
        [SerializeField]
        private AudioClip m_Clip;

        [SerializeField]
        private float m_Volume = 1f;

        [SerializeField]
        private bool m_Loop;

        [SerializeField]
        private bool m_PlayOnAwake = true;

        [SerializeField]
        private float m_DopplerLevel = 1f;

        private bool playing;
        private double startTime;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = value < 0f ? 0f : (value > 1f ? 1f : value); }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        public float dopplerLevel
        {
            get { return m_DopplerLevel; }
            set { m_DopplerLevel = value; }
        }

        // Playing until stopped, or until a clip of known length has run out (when not looping).
        public bool isPlaying
        {
            get
            {
                if (playing && !m_Loop && m_Clip != null && m_Clip.length > 0f && AudioSettings.dspTime - startTime >= m_Clip.length)
                {
                    playing = false;
                }
                return playing;
            }
        }

        public void Play()
        {
            PlayScheduled(AudioSettings.dspTime);
        }

        public void PlayScheduled(double time)
        {
            if (m_Clip == null)
            {
                return;
            }
            playing = true;
            startTime = time;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
