using UnityEngine;

/// <summary>
/// A string library shipped as an asset of its own, holding texts shared by challenges.
/// </summary>
public class ChallengeStringLibrary : StringLibrary, IAsset
{
    [SerializeField, HideInInspector]
    private string m_assetGuid;

    /// <summary>
    /// The library's name when it has one, else the object's name.
    /// </summary>
    public string AssetId
    {
        get { return string.IsNullOrEmpty(Name) ? name : Name; }
    }

    public string AssetGuid
    {
        get { return m_assetGuid; }
    }
}
