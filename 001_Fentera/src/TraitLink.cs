using System;

/// <summary>
/// Represents an asset link to a Trait. Any object (such as a CardData) that needs
/// to store a link to a Trait should use this class.
/// </summary>
[Serializable]
public class TraitLink : AssetLink<Trait>
{
	/// <summary>
	/// Resolves through AssetManager.Traits, so the AssetManager must exist before a link is
	/// resolved.
	/// </summary>
	public override Type Type
	{
		get { return typeof(Trait); }
	}

	public override IAssetQuery<Trait> AssetLibrary
	{
		get { return AssetManager.Instance.Traits; }
	}
}
