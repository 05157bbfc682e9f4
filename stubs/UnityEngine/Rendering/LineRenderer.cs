// Stand-in for UnityEngine.LineRenderer (engine rendering): line points kept as state; nothing is drawn.
namespace UnityEngine
{
    public sealed class LineRenderer : Renderer
    {
        [SerializeField]
        private Vector3[] m_Positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            Vector3[] positions = (Vector3[])m_Positions.Clone();
            positions[index] = position;
            m_Positions = positions;
        }
    }
}
