/*
 * Asset link for TokenAppearance that resolves through the asset manager's TokenAppearances
 * library.
 */
using System;

[Serializable]
public class TokenAppearanceLink : AssetLink<TokenAppearance>
{
	public override Type Type
	{
		get
		{
			return typeof(TokenAppearance);
		}
	}

	public override IAssetQuery<TokenAppearance> AssetLibrary
	{
		get
		{
			return AssetManager.Instance.TokenAppearances;
		}
	}
}
