namespace Fentera.ScreenRecorder
{
    /// <summary>
    /// ScreenRecorder calls DisableUI before a capture and EnableUI after it, and only when
    /// DisableUIOnRecord is set.
    /// </summary>
    public static class UIDisabler
    {
        static bool s_environmentStateManagerDebugUIOriginal;
        static bool s_debugManagerOriginal;
        static bool s_devUIOriginal;
        static bool s_2DUIOriginal;
        static bool s_bugReporterOriginal;

        public static void DisableUI()
        {
        }

        public static void EnableUI()
        {
        }
    }
}
