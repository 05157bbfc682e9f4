// Stand-in for UnityEngine.AudioClip (engine audio): a sound asset; its samples are never decoded (a blank clip).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField]
        private float m_Length;

        // Seconds; 0 for a blank clip.
        public float length
        {
            get { return m_Length; }
        }
    }
}
