// Stand-in for Steamworks.SteamUser (Steam client API): the signed-in user is one fixed local user.
namespace Steamworks
{
    public static class SteamUser
    {
        internal const ulong LocalSteamID = 76561197960265729;
        internal const string LocalPersonaName = "LocalUser";

        public static CSteamID GetSteamID()
        {
            SteamAPI.TestIfAvailableClient();
            return new CSteamID(LocalSteamID);
        }
    }
}
