// Stand-in for UnityEngine.StaticBatchingUtility (engine rendering): batching only speeds up drawing, so nothing to do.
namespace UnityEngine
{
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot)
        {
        }
    }
}
