// Stand-in for UnityEngine.WaitForFixedUpdate (engine core): resumes on the next frame.
namespace UnityEngine
{
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
