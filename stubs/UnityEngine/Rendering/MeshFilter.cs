// Stand-in for UnityEngine.MeshFilter (engine rendering): holds the mesh a renderer would draw.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        [SerializeField]
        private Mesh m_Mesh;

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }

        // The first read gives this filter its own copy of the shared mesh (a new empty one if none).
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null || m_Mesh.instanceOwner != this)
                {
                    Mesh copy = m_Mesh != null ? new Mesh(m_Mesh) : new Mesh();
                    copy.instanceOwner = this;
                    m_Mesh = copy;
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                if (value != null && value.instanceOwner == null)
                {
                    value.instanceOwner = this;
                }
            }
        }
    }
}
