// Stand-in for the engine's UnityEngine.QualitySettings: quality level names and settings kept as plain state.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static readonly string[] s_names = new string[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

        public static string[] names
        {
            get { return (string[])s_names.Clone(); }
        }

        // Nothing here changes the active level: it stays the first.
        public static int GetQualityLevel()
        {
            return 0;
        }

        public static int vSyncCount { get; set; } = 1;
        public static float shadowDistance { get; set; } = 150f;
    }
}
