// Stand-in for Steamworks.SteamUtils (Steam client API): the running app's id (a fixed test app id).
namespace Steamworks
{
    public static class SteamUtils
    {
        public static AppId_t GetAppID()
        {
            SteamAPI.TestIfAvailableClient();
            return new AppId_t(480);
        }
    }
}
