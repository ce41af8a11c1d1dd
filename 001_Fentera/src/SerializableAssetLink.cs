/*
 * Holds an AssetLink's id and guid in a concrete serializable class. Get rebuilds a link of a
 * given AssetLink subclass from them.
 */
using System;

[Serializable]
public class SerializableAssetLink
{
    public string m_id;
    public string m_assetGuid;


    public SerializableAssetLink(AssetLink a_asset)
    {
        m_id = a_asset.Id;
        m_assetGuid = a_asset.AssetGuid;
    }


    public string Id
    {
        get
        {
            return m_id;
        }
        set
        {
            m_id = value;
        }
    }


    public string AssetGuid
    {
        get
        {
            return m_assetGuid;
        }
        set
        {
            m_assetGuid = value;
        }
    }


    public bool IsNull
    {
        get
        {
            return string.IsNullOrEmpty(m_id);
        }
    }


    /// <summary>
    /// a_type must derive from AssetLink and have a public parameterless constructor; both strings
    /// are copied onto the new link.
    /// </summary>
    public AssetLink Get(Type a_type)
    {
        AssetLink asset = Activator.CreateInstance(a_type) as AssetLink;
        asset.Id = m_id;
        asset.AssetGuid = m_assetGuid;
        return asset;
    }
}
