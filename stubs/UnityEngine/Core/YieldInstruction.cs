// Stand-in for UnityEngine.YieldInstruction (engine core).
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
