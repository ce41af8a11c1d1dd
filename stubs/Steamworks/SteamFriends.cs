// Stand-in for Steamworks.NET's SteamFriends: the overlay never opens on the local platform.
namespace Steamworks
{
    public static class SteamFriends
    {
        public static void ActivateGameOverlayToWebPage(string a_pchURL)
        {
        }

        public static void ActivateGameOverlayToStore(AppId_t a_nAppID, EOverlayToStoreFlag a_eFlag)
        {
        }
    }
}
