// Stand-in for UnityEngine.TextMesh (engine rendering): 3D text whose text and colour are kept as state.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        [SerializeField]
        private string m_Text = string.Empty;

        [SerializeField]
        private Color m_Color = new Color(1f, 1f, 1f, 1f);

        public string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }
}
