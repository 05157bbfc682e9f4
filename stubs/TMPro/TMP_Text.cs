// Stand-in for TMPro.TMP_Text (the shared base of the text components: text, colour, size, layout read-back).
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
    public abstract class TMP_Text : MonoBehaviour
    {
        private static readonly Regex richTextTag = new Regex("<[^>]*>");

        [SerializeField]
        protected string m_text = string.Empty;

        [SerializeField]
        protected Color m_fontColor = Color.white;

        [SerializeField]
        protected float m_fontSize = 36f;

        [SerializeField]
        protected Material m_sharedMaterial;

        private Material m_fontMaterialInstance;
        private TMP_TextInfo m_textInfo;

        public string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public Color color
        {
            get { return m_fontColor; }
            set { m_fontColor = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public Material fontSharedMaterial
        {
            get { return m_sharedMaterial; }
        }

        // Like the plug-in, the first read makes an instance of the shared material and uses it from then on.
        public Material fontMaterial
        {
            get
            {
                if (m_fontMaterialInstance == null && m_sharedMaterial != null)
                {
                    m_fontMaterialInstance = new Material(m_sharedMaterial);
                    m_sharedMaterial = m_fontMaterialInstance;
                }
                return m_fontMaterialInstance;
            }
        }

        public TMP_TextInfo textInfo
        {
            get
            {
                ForceMeshUpdate();
                return m_textInfo;
            }
        }

        // Local bounds of the laid-out text: a line is fontSize / 10 high and a character half as wide.
        public Bounds bounds
        {
            get
            {
                string[] lines = GetLines();
                int longest = 0;
                foreach (string line in lines)
                {
                    longest = Mathf.Max(longest, line.Length);
                }
                Vector3 size = new Vector3(longest * m_fontSize * 0.05f, lines.Length * m_fontSize * 0.1f, 0f);
                return new Bounds(new Vector3(size.x * 0.5f, -size.y * 0.5f, 0f), size);
            }
        }

        public void ForceMeshUpdate()
        {
            if (m_textInfo == null)
            {
                m_textInfo = new TMP_TextInfo();
            }
            m_textInfo.lineCount = GetLines().Length;
        }

        private string[] GetLines()
        {
            if (string.IsNullOrEmpty(m_text))
            {
                return new string[0];
            }
            return richTextTag.Replace(m_text, string.Empty).Replace("\r", string.Empty).Split('\n');
        }
    }
}
