/*
 * Asset holding one saved map layout, identified by id and asset GUID, plus a serializable link
 * type that resolves such layouts through the asset manager's layout definition library.
 */
using UnityEngine;
using System;

public class MapLayoutDefinition : ScriptableObject, IAsset, ISerializationCallbackReceiver
{
	[SerializeField, HideInInspector]
	private string m_id;

    [SerializeField, HideInInspector]
    private string m_assetGuid;

    [SerializeField]
    private bool m_assetVisible;

	[SerializeField]
    private Fentera.Data.MapLayoutData m_data = new Fentera.Data.MapLayoutData();

    public string Id
    {
        get { return m_id; }
        set { m_id = value; }
    }

    public Fentera.Data.MapLayoutData Data
    {
        get { return m_data; }
    }

    /// <summary>
    /// Returns the same value as Id; the asset id is the layout's own id.
    /// </summary>
    public string AssetId
    {
        get { return m_id; }
    }

    public string AssetGuid
    {
        get { return m_assetGuid; }
    }

    public void OnAfterDeserialize()
    {
        
    }

    public void OnBeforeSerialize()
    {
        
    }
}

[Serializable]
public class MapLayoutDefinitionLink : AssetLink<MapLayoutDefinition>
{
    /// <summary>
    /// Parameterless constructor for serialization; the other one points the link at a given
    /// definition.
    /// </summary>
    public MapLayoutDefinitionLink()
    {
    }

    public MapLayoutDefinitionLink(MapLayoutDefinition a_mapLayoutDefinition)
    {
        Set(a_mapLayoutDefinition);
    }

    public override Type Type
    {
        get { return typeof(MapLayoutDefinition); }
    }

    public override IAssetQuery<MapLayoutDefinition> AssetLibrary
    {
        get { return AssetManager.Instance.MapLayoutDefinitions; }
    }
}
