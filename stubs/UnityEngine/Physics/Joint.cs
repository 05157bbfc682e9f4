// Stand-in for UnityEngine.Joint (engine physics): joint settings kept as state; with no simulation it never breaks.
namespace UnityEngine
{
    public class Joint : Component
    {
        [SerializeField]
        private Rigidbody m_ConnectedBody;

        [SerializeField]
        private Vector3 m_ConnectedAnchor;

        [SerializeField]
        private float m_BreakForce = float.PositiveInfinity;

        [SerializeField]
        private float m_BreakTorque = float.PositiveInfinity;

        public Rigidbody connectedBody
        {
            get { return m_ConnectedBody; }
            set { m_ConnectedBody = value; }
        }

        /// <summary>
        /// Returns whatever was last set; in Unity, with autoConfigureConnectedAnchor on by
        /// default, the engine computes this value instead.
        /// </summary>
        public Vector3 connectedAnchor
        {
            get { return m_ConnectedAnchor; }
            set { m_ConnectedAnchor = value; }
        }

        public float breakForce
        {
            get { return m_BreakForce; }
            set { m_BreakForce = value; }
        }

        public float breakTorque
        {
            get { return m_BreakTorque; }
            set { m_BreakTorque = value; }
        }
    }
}
