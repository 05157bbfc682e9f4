// Stand-in for Steamworks.SteamAPI (Steam client API): the client counts as running only when the environment variable STEAM_STANDIN_RUNNING=1.
using System;

namespace Steamworks
{
    public static class SteamAPI
    {
        internal static bool initialized;

        public static bool Init()
        {
            CallbackQueue.Clear();
            initialized = Environment.GetEnvironmentVariable("STEAM_STANDIN_RUNNING") == "1";
            return initialized;
        }

        public static void Shutdown()
        {
            CallbackQueue.Clear();
            initialized = false;
        }

        /// <summary>Delivers the call results and callbacks queued before this frame.</summary>
        public static void RunCallbacks()
        {
            CallbackQueue.Run();
        }

        /// <summary>Client calls before a successful Init fail, as in the real wrapper.</summary>
        internal static void TestIfAvailableClient()
        {
            if (!initialized)
            {
                throw new InvalidOperationException("Steamworks is not initialized.");
            }
        }
    }
}
