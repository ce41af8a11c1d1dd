/*
 * Picks the active platform on each call by checking singletons in a fixed order: the Steam
 * platform if one exists, otherwise the default platform. If neither exists it logs an error and
 * returns a new NullPlatform, so callers always get a non-null IPlatform.
 */
using UnityEngine;
using Fentera.Platform;

namespace Fentera.Platform
{
    public static class PlatformLocator
    {
        /// <summary>
        /// Cached reference
        /// </summary>
        private static IPlatform m_cachedPlatform;

        /// <summary>
        /// Returns the current platform based on the BuildTargetGroup. 
        /// </summary>
        public static IPlatform GetCurrentPlatform()
        {
            return GetCurrentPlatformInternal();
        }

        /// <summary>
        /// Internal implementation for getting the platform
        /// </summary>
        private static IPlatform GetCurrentPlatformInternal()
        {
            // Steam wins whenever its instance exists, even if a default platform is also present.
            if(SteamPlatform.Instance)
            {
                return SteamPlatform.Instance;
            }

            if(DefaultPlatform.Instance)
            {
                return DefaultPlatform.Instance;
            }

            Debug.LogError("Platform was null. Using NullPlatform implementation. Ensure the current platform is set up with an IPlatform, and that it is created before being used.");
            return new NullPlatform();
        }
    }
}
