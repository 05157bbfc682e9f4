// Stand-in for UnityEngine.UI.Graphic (engine UI): a drawable UI element's colour and material kept as state.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private static Material defaultMaterial;

        [SerializeField]
        private Color m_Color = new Color(1f, 1f, 1f, 1f);

        [SerializeField]
        private Material m_Material;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        // With none set, the shared default UI material.
        public Material material
        {
            get
            {
                if (m_Material != null)
                {
                    return m_Material;
                }
                if (defaultMaterial == null)
                {
                    defaultMaterial = new Material(Shader.Find("UI/Default"));
                    defaultMaterial.name = "Default UI Material";
                }
                return defaultMaterial;
            }
            set { m_Material = value; }
        }
    }
}
