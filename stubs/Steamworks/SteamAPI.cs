// Stand-in for Steamworks.NET's SteamAPI, Packsize and DllCheck: a local platform that always starts and runs call results each frame.
namespace Steamworks
{
    public static class SteamAPI
    {
        private static bool s_initialized;

        public static bool Init()
        {
            s_initialized = true;
            LocalSteamStore.Load();
            return true;
        }

        public static void Shutdown()
        {
            if (s_initialized)
            {
                LocalSteamStore.Save();
            }
            s_initialized = false;
        }

        public static void RunCallbacks()
        {
            CallResult.RunAll();
        }

        public static bool RestartAppIfNecessary(AppId_t a_unOwnAppID)
        {
            return false;
        }
    }

    public static class Packsize
    {
        public static bool Test()
        {
            return true;
        }
    }

    public static class DllCheck
    {
        public static bool Test()
        {
            return true;
        }
    }
}
