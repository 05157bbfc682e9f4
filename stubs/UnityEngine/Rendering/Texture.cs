// Stand-in for UnityEngine.Texture (engine rendering): base of all textures.
namespace UnityEngine
{
    /// <summary>
    /// Stores wrap and filter modes; base width and height return zero.
    /// </summary>
    public class Texture : Object
    {
        [SerializeField]
        private TextureWrapMode m_WrapMode;

        [SerializeField]
        private FilterMode m_FilterMode = FilterMode.Bilinear;

        public virtual int width
        {
            get { return 0; }
        }

        public virtual int height
        {
            get { return 0; }
        }

        public TextureWrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; }
        }

        public FilterMode filterMode
        {
            get { return m_FilterMode; }
            set { m_FilterMode = value; }
        }
    }
}
