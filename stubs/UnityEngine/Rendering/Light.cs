// Stand-in for UnityEngine.Light (engine rendering): light settings kept as state; nothing is lit.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        [SerializeField]
        private Color m_Color = new Color(1f, 1f, 1f, 1f);

        [SerializeField]
        private int m_BakedIndex;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public int bakedIndex
        {
            get { return m_BakedIndex; }
            set { m_BakedIndex = value; }
        }
    }
}
