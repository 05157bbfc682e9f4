// Stand-in for UnityEngine.FixedJoint (engine physics): a joint that would hold two bodies together.
namespace UnityEngine
{
    public sealed class FixedJoint : Joint
    {
    }
}
