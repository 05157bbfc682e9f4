// Stand-in for UnityEngine.SphereCollider (engine physics): a sphere-shaped collider; nothing collides.
namespace UnityEngine
{
    public sealed class SphereCollider : Collider
    {
    }
}
