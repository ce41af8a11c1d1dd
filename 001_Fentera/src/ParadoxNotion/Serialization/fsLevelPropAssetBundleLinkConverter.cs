/*
 * Specializes the asset-bundle link converter for LevelPropAssetBundleLink, creating a new
 * LevelPropAssetBundleLink whenever the base asks for one.
 */
namespace ParadoxNotion.Serialization
{
    public class fsLevelPropAssetBundleLinkConverter : fsAssetBundleLinkContainerConverter
    {
        public override System.Type ModelType
        {
            get { return typeof(LevelPropAssetBundleLink); }
        }

        protected override AssetBundleLinkContainer CreateLink()
        {
            return new LevelPropAssetBundleLink();
        }
    }
}
