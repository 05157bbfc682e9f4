// Stand-in for UnityEngine.Collision (engine physics): a contact report; with no simulation none is ever made.
namespace UnityEngine
{
    public class Collision
    {
        public GameObject gameObject { get; internal set; }

        public Vector3 relativeVelocity { get; internal set; }
    }
}
