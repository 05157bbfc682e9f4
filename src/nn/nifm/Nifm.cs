/*
 * Provides the network calls used above: availability always true, a request never on hold, and
 * submit and cancel doing nothing.
 */
namespace nn.nifm
{
    public static class Nifm
    {
        public static bool IsNetworkAvailable()
        {
            return true;
        }

        public static void SubmitNetworkRequest()
        {
        }

        public static void CancelNetworkRequest()
        {
        }

        public static bool IsNetworkRequestOnHold()
        {
            return false;
        }
    }
}
