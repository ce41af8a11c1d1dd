/*
 * Hides the on-screen debug, developer, 2D and bug-report interfaces for captures and puts them
 * back afterwards. Static fields hold each part's prior state between the two calls. DisableUI
 * must run before EnableUI, and each call looks every part up again rather than holding a
 * reference.
 */
using Fentera.BugReporter;
using Fentera.EnvironmentalStates;
using UnityEngine;

namespace Fentera.ScreenRecorder
{
    public static class UIDisabler
    {
        /// <summary>
        /// One saved flag per part. All start false, so an EnableUI without an earlier DisableUI
        /// turns off every part it finds.
        /// </summary>
        static bool s_environmentStateManagerDebugUIOriginal;
        static bool s_debugManagerOriginal;
        static bool s_devUIOriginal;
        static bool s_2DUIOriginal;
        static bool s_bugReporterOriginal;

        /// <summary>
        /// Keeps each part's state before turning it off, so EnableUI puts back what was there
        /// instead of forcing it on. A part that is absent is skipped.
        /// </summary>
        public static void DisableUI()
        {
            EnvironmentStateManager environmentStateManager = EnvironmentStateManager.Instance;
            if (environmentStateManager)
            {
                s_environmentStateManagerDebugUIOriginal = environmentStateManager.EnableDebugUI;
                environmentStateManager.EnableDebugUI = false;
            }

            DebugManager debugManager = DebugManager.Instance;
            if (debugManager)
            {
                s_debugManagerOriginal = debugManager.enabled;
                debugManager.enabled = false;
            }

            // DevUI and the bug reporter are found by a scene search rather than a static
            // instance, so whichever object the search returns is the one toggled.
            DevUI devUI = Object.FindObjectOfType<DevUI>();
            if (devUI)
            {
                s_devUIOriginal = devUI.enabled;
                devUI.enabled = false;
            }

            // The whole 2D UI object is turned off; its instance is kept while it is inactive, so
            // EnableUI still finds it.
            UI2D ui2D = UI2D.Instance;
            if (ui2D)
            {
                s_2DUIOriginal = ui2D.gameObject.activeSelf;
                ui2D.gameObject.SetActive(false);
            }

            BugReporterGUI bugReporter = Object.FindObjectOfType<BugReporterGUI>();
            if (bugReporter)
            {
                s_bugReporterOriginal = bugReporter.enabled;
                bugReporter.enabled = false;
            }
        }

        /// <summary>
        /// Restores each part it finds from its saved flag. A part that was missing during
        /// DisableUI but exists now is set to whatever its field last held.
        /// </summary>
        public static void EnableUI()
        {
            EnvironmentStateManager environmentStateManager = EnvironmentStateManager.Instance;
            if (environmentStateManager)
            {
                environmentStateManager.EnableDebugUI = s_environmentStateManagerDebugUIOriginal;
            }

            DebugManager debugManager = DebugManager.Instance;
            if (debugManager)
            {
                debugManager.enabled = s_debugManagerOriginal;
            }

            DevUI devUI = Object.FindObjectOfType<DevUI>();
            if (devUI)
            {
                devUI.enabled = s_devUIOriginal;
            }

            UI2D ui2D = UI2D.Instance;
            if (ui2D)
            {
                // Acts on the whole object, matching the activeSelf value read in DisableUI.
                ui2D.gameObject.SetActive(s_2DUIOriginal);
            }

            BugReporterGUI bugReporter = Object.FindObjectOfType<BugReporterGUI>();
            if (bugReporter)
            {
                bugReporter.enabled = s_bugReporterOriginal;
            }
        }
    }
}
