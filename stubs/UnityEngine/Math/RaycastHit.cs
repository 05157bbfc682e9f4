// Stand-in for UnityEngine.RaycastHit (what a physics raycast reports: point, normal, distance, collider).
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }

        public Vector3 normal { get; set; }

        public float distance { get; set; }

        internal Collider m_Collider;

        public Collider collider
        {
            get { return m_Collider; }
        }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }
}
