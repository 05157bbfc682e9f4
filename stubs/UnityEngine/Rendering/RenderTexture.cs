// Stand-in for UnityEngine.RenderTexture (engine rendering): a render target that nothing draws into.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        [SerializeField]
        private int m_Width;

        [SerializeField]
        private int m_Height;

        [SerializeField]
        private int m_Depth;

        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
            m_Depth = depth;
        }

        public static RenderTexture active { get; set; }

        /// <summary>
        /// Read-only in this stub, unlike Unity, where a render texture's width can also be set.
        /// </summary>
        public override int width
        {
            get { return m_Width; }
        }

        public override int height
        {
            get { return m_Height; }
        }

        public int depth
        {
            get { return m_Depth; }
        }
    }
}
