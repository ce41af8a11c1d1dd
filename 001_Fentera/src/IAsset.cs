/// <summary>
/// Asset identity given by both an id string and a GUID string.
/// </summary>
public interface IAsset
{
	string AssetId { get; }

	string AssetGuid { get; }
}
