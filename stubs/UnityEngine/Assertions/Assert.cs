// Stand-in for UnityEngine.Assertions.Assert (engine assertions): present only so the namespace exists.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
