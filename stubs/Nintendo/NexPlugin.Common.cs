// Stand-in for NexPlugin.Common (the console's online-service SDK): the online service is never started here.
namespace NexPlugin
{
    public static class Common
    {
        public static bool IsInitializedNex()
        {
            return false;
        }
    }
}
