/*
 * Wraps Unity's Screen API so callers can read the current display state and choose from a
 * filtered list of resolutions. The list is built the first time Resolutions is read. Each
 * Screen.resolutions mode is cut down to width and height, kept only if its aspect lies between
 * 16:10 and 22:9, stripped of duplicates and sorted largest first. Refresh rates are collected the
 * same lazy way, but separately and sorted ascending. The index lookups for the saved resolution
 * and the half-size resolution both search the cached list, so their results are positions in
 * Resolutions.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Fentera {
    public static class ResolutionManager {
        /// <summary>
        /// An integer width:height pair, used here only for the two aspect bounds.
        /// </summary>
        public struct AspectRatio {
            public int Width;
            public int Height;

            public AspectRatio(int a_width, int a_height) {
                Width = a_width;
                Height = a_height;
            }
        }

        /// <summary>
        /// This pair has no refresh rate, so display modes that differ only in Hz collapse into one
        /// entry. List.Contains uses default struct equality, which compares both fields.
        /// </summary>
        public struct Resolution {
            public int Width;
            public int Height;

            public Resolution(int a_width, int a_height) {
                Width = a_width;
                Height = a_height;
            }
        }

        /// <summary>
        /// The bounds work out to 16/10 = 1.6 and 22/9 ≈ 2.444. With these, 16:9 (1.778) and 21:9
        /// (2.333) pass, while 4:3 (1.333) and 5:4 (1.25) are rejected.
        /// </summary>
        private static readonly AspectRatio s_minimumAllowedAspectRatio = new AspectRatio(16, 10);
        private static readonly AspectRatio s_maximumAllowedAspectRatio = new AspectRatio(22, 9);

        private static Resolution[] s_resolutions;
        private static int[] s_supportedRefreshRates;

        //---------------------------------------------
        //---------------------------------------------
        public static Resolution[] Resolutions {
            get {
                // Built on first access and reused afterwards; nothing here clears the cache.
                if (s_resolutions == null) {
                    UpdateAvailableResolutions();
                }
                return s_resolutions;
            }
        }

        //---------------------------------------------
        //---------------------------------------------
        public static int[] SupportedRerfeshRates {
            get {
                if (s_supportedRefreshRates == null) {
                    UpdateAvailableRefreshRates();
                }
                return s_supportedRefreshRates;
            }
        }

        //---------------------------------------------
        //---------------------------------------------
        public static int Width {
            get { return Screen.width; }
        }

        //---------------------------------------------
        //---------------------------------------------
        public static int Height {
            get { return Screen.height; }
        }

        //---------------------------------------------
        //---------------------------------------------
        public static bool Fullscreen {
            get { return Screen.fullScreen; }
        }

        //---------------------------------------------
        //---------------------------------------------
        public static int RefreshRate {
            // This is the refresh rate of the display's current mode, not of the game window.
            get { return Screen.currentResolution.refreshRate; }
        }

        //---------------------------------------------
        //---------------------------------------------
        public static Resolution CurrentResolution {
            get {
                UnityEngine.Resolution resolution = Screen.currentResolution;
                return new Resolution(resolution.width, Screen.currentResolution.height);
            }
        }

        //---------------------------------------------
        //---------------------------------------------
        public static void SetResolution(int a_width, int a_height, bool a_fullscreen, int a_preferredRefreshRate = 0) {
            // The default of 0 passes no preferred refresh rate to Unity.
            Screen.SetResolution(a_width, a_height, a_fullscreen, a_preferredRefreshRate);
        }

        //---------------------------------------------
        //---------------------------------------------
        private static void UpdateAvailableResolutions() {
            // The capacity is an upper bound, because filtering and removing duplicates can only
            // shrink the list.
            List<Resolution> resolutions = new List<Resolution>(Screen.resolutions.Length);

            // Reduce down to an unique set of resolutions
            for (int i = 0; i < Screen.resolutions.Length; i++) {
                Resolution resolution = new Resolution(Screen.resolutions[i].width, Screen.resolutions[i].height);
                // Contains is a linear scan, so building the list takes quadratic time in the
                // number of modes.
                if (IsResolutionAspectAcceptable(resolution) && resolutions.Contains(resolution) == false) {
                    resolutions.Add(resolution);
                }
            }

            // Sorts by width, then by height, both descending. For example, 1920x1080, 2560x1440
            // and 1920x1200 become 2560x1440, 1920x1200, 1920x1080.
            resolutions = resolutions.OrderByDescending(o => o.Width).ThenByDescending(o => o.Height).ToList();
            s_resolutions = resolutions.ToArray();
        }

        //---------------------------------------------
        //---------------------------------------------
        private static void UpdateAvailableRefreshRates() {
            List<int> refreshRates = new List<int>();
            for (int i = 0; i < Screen.resolutions.Length; i++) {
                // Gathers rates from every mode, including modes whose aspect was rejected for
                // Resolutions.
                if (refreshRates.Contains(Screen.resolutions[i].refreshRate) == false) {
                    refreshRates.Add(Screen.resolutions[i].refreshRate);
                }
            }

            refreshRates.Sort();
            s_supportedRefreshRates = refreshRates.ToArray();
        }

        //---------------------------------------------
        //---------------------------------------------
        private static bool IsResolutionAspectAcceptable(Resolution a_resolution) {
            // For example, 1920x1080 gives 1.778, which lies inside [1.6, 2.444] and is accepted.
            float resolutionAspect = (float)a_resolution.Width / (float)a_resolution.Height;
            float minimumAspect = (float)s_minimumAllowedAspectRatio.Width / (float)s_minimumAllowedAspectRatio.Height;
            float maximumAspect = (float)s_maximumAllowedAspectRatio.Width / (float)s_maximumAllowedAspectRatio.Height;

            return (resolutionAspect >= minimumAspect && resolutionAspect <= maximumAspect);
        }

        //---------------------------------------------
        //---------------------------------------------
        private static Resolution GetResolutionFromPlayerPrefs() {
            Resolution resolution;
            resolution = new Resolution();

            // A value of -1 marks a missing key.
            int width = PlayerPrefs.GetInt("Screenmanager Resolution Width", -1);
            int height = PlayerPrefs.GetInt("Screenmanager Resolution Height", -1);

            Debug.Log("Resolution from player prefs: " + width + "x" + height);

            // If either key is missing, the result is the default 0x0 value, which the caller
            // treats as "nothing saved".
            if (width == -1 || height == -1) {
                return resolution;
            } else {
                resolution.Width = width;
                resolution.Height = height;
            }
            return resolution;
        }

        //------------------------------------------
        //------------------------------------------
        public static int GetResolutionIndexFromPlayerPrefs() {
            //find if the resolution has been previous used

            Resolution resolution = GetResolutionFromPlayerPrefs();

            // 0 is the sentinel that GetResolutionFromPlayerPrefs returns when nothing is stored.
            if (resolution.Width == 0 || resolution.Height == 0) {
                return -1;
            }

            // Returns -1 if the saved size isn't in the filtered list, for example because its
            // aspect was rejected.
            for (int i = 0; i < Resolutions.Length; i++) {
                if (Resolutions[i].Width == resolution.Width && Resolutions[i].Height == resolution.Height) {
                    return i;
                }
            }

            return -1;
        }

        //---------------------------------------------
        //---------------------------------------------
        public static bool IsCurrentDisplayRetina() {
            // Only the reported DPI is tested; the 100 threshold is the sole rule.
            return Screen.dpi >= 100;
        }

        //---------------------------------------------
        //---------------------------------------------
        public static int GetDownsampledResolutionIndex() {
            // Treats the first (widest) filtered entry as native. This needs at least one entry in
            // Resolutions.
            Resolution nativeResolution = Resolutions[0];
            // For example, 2560x1600 halves to 1280x800, with aspect 1.6.
            Resolution downsampled = new Resolution((int)((float)nativeResolution.Width / 2.0f), (int)((float)nativeResolution.Height / 2.0f));

            float allowedAspectRatio = (float)downsampled.Width / (float)downsampled.Height;
            for (int i = 0; i < Resolutions.Length; i++) {
                float resolutionAspectRatio = (float)Resolutions[i].Width / (float)Resolutions[i].Height;
                // Because the list is sorted descending, the first match is the largest entry of
                // the same aspect that fits inside the halved size. With the example above,
                // 1280x800 is chosen if it is present; otherwise the next smaller 1.6 mode is
                // taken.
                if (Mathf.Approximately(allowedAspectRatio, resolutionAspectRatio) && Resolutions[i].Width <= downsampled.Width && Resolutions[i].Height <= downsampled.Height) {
                    return i;
                }
            }

            return -1;
        }
    }
}
