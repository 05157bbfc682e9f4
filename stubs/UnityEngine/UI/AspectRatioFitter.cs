// Stand-in for UnityEngine.UI.AspectRatioFitter (engine UI layout): the wanted aspect ratio kept as state.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class AspectRatioFitter : UIBehaviour
    {
        [SerializeField]
        private float m_AspectRatio = 1f;

        public float aspectRatio
        {
            get { return m_AspectRatio; }
            set { m_AspectRatio = value; }
        }
    }
}
