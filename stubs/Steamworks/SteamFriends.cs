// Stand-in for Steamworks.SteamFriends (Steam client API): user names, and an overlay that shows nothing.
namespace Steamworks
{
    public static class SteamFriends
    {
        /// <summary>False: what is known of every user is already here, so no request is sent.</summary>
        public static bool RequestUserInformation(CSteamID steamIDUser, bool bRequireNameOnly)
        {
            SteamAPI.TestIfAvailableClient();
            return false;
        }

        /// <summary>The local user's name; other users are unknown, as to a client that never met them.</summary>
        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            SteamAPI.TestIfAvailableClient();
            return steamIDFriend.m_SteamID == SteamUser.LocalSteamID ? SteamUser.LocalPersonaName : "[unknown]";
        }

        public static void ActivateGameOverlayToWebPage(string pchURL)
        {
            SteamAPI.TestIfAvailableClient();
        }

        public static void ActivateGameOverlayToUser(string pchDialog, CSteamID steamID)
        {
            SteamAPI.TestIfAvailableClient();
        }
    }
}
