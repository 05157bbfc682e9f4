// Stand-in for UnityEngine.Rigidbody (engine physics): body settings and velocities kept as state; no simulation runs.
namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        [SerializeField]
        private bool m_IsKinematic;

        [SerializeField]
        private bool m_UseGravity = true;

        [SerializeField]
        private float m_Mass = 1f;

        [SerializeField]
        private float m_MaxAngularVelocity = 7f;

        [SerializeField]
        private float m_MaxDepenetrationVelocity = 1e32f;

        private Vector3 velocityState;
        private Vector3 angularVelocityState;

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }

        public bool useGravity
        {
            get { return m_UseGravity; }
            set { m_UseGravity = value; }
        }

        public float maxAngularVelocity
        {
            get { return m_MaxAngularVelocity; }
            set { m_MaxAngularVelocity = value; }
        }

        public float maxDepenetrationVelocity
        {
            get { return m_MaxDepenetrationVelocity; }
            set { m_MaxDepenetrationVelocity = value; }
        }

        public Vector3 velocity
        {
            get { return velocityState; }
            set { velocityState = value; }
        }

        public Vector3 angularVelocity
        {
            get { return angularVelocityState; }
            set { angularVelocityState = value; }
        }

        // The body is its transform: with no simulation, moving one moves the other.
        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            // Velocity changes at once in this stub; Unity applies an added force only at the next
            // physics step, so a velocity read right after AddForce is still unchanged there.
            velocityState += VelocityChange(force, mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            angularVelocityState += VelocityChange(torque, mode);
        }

        public void Sleep()
        {
            velocityState = Vector3.zero;
            angularVelocityState = Vector3.zero;
        }

        private Vector3 VelocityChange(Vector3 amount, ForceMode mode)
        {
            if (m_IsKinematic)
            {
                return Vector3.zero;
            }
            switch (mode)
            {
                case ForceMode.Force:
                    return amount * (Time.fixedDeltaTime / m_Mass);
                case ForceMode.Acceleration:
                    return amount * Time.fixedDeltaTime;
                case ForceMode.Impulse:
                    return amount / m_Mass;
                default:
                    return amount;
            }
        }
    }
}
