// Stand-in for UnityEngine.CapsuleCollider (engine physics): a capsule-shaped collider; nothing collides.
namespace UnityEngine
{
    public sealed class CapsuleCollider : Collider
    {
    }
}
