namespace AssetBundles
{
    /// <summary>
    /// Where the asset bundle build puts its output.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// The build output folder's name, which is also the name of the bundle that holds the
        /// AssetBundleManifest of all the other bundles.
        /// </summary>
        public const string AssetBundlesOutputPath = "AssetBundles";
    }
}
