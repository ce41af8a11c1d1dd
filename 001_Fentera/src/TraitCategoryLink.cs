/*
 * Asset link that resolves TraitCategory assets through the AssetManager's trait category library.
 */
using System;

[Serializable]
public class TraitCategoryLink : AssetLink<TraitCategory>
{
	public override Type Type
	{
		get { return typeof(TraitCategory); }
	}

	public override IAssetQuery<TraitCategory> AssetLibrary
	{
		get { return AssetManager.Instance.TraitCategories; }
	}
}
