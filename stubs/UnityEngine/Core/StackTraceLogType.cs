// Stand-in for UnityEngine.StackTraceLogType (engine core).
namespace UnityEngine
{
    public enum StackTraceLogType
    {
        None = 0,
        ScriptOnly = 1,
        Full = 2
    }
}
