// Stand-in for UnityEngine.MeshCollider (engine physics): a mesh-shaped collider; nothing collides.
namespace UnityEngine
{
    public sealed class MeshCollider : Collider
    {
    }
}
