/*
 * Defines a creature asset holding a type, a label and a visibility flag, plus a link type that
 * resolves these assets through the asset manager's creature library. Icon names are built from
 * the type's enum name.
 */
using UnityEngine;

[System.Serializable]
public class CreatureRefLink : AssetLink< CreatureRef >
{
	public override System.Type Type
	{
		get { return typeof( CreatureRef ); }
	}

	public override IAssetQuery< CreatureRef > AssetLibrary
	{
		get { return AssetManager.Instance.CreatureRefs; }
	}
}

public class CreatureRef : MonoBehaviour, IAsset, ISerializationCallbackReceiver
{
	/// <summary>
	/// The types are OR-ed together, so CreatureType is used as a bit set, and any value that
	/// shares one of these four bits overlaps this mask.
	/// </summary>
	public const CreatureType Special =
		CreatureType.Ogre |
		CreatureType.Mage |
		CreatureType.Necromancer |
		CreatureType.Wraith;

	[SerializeField][HideInInspector] private string		m_assetGuid = null;

	[SerializeField] private CreatureType	m_creatureType;
	[SerializeField] private StringLink		m_label = null;
	[SerializeField] private bool			m_assetVisible = false;

	public CreatureType CreatureType
	{
		get { return m_creatureType; }
	}

	public StringLink Label
	{
		get { return m_label; }
	}

	public string Icon
	{
		// Example: CreatureType.Ogre gives "c_card_mon_ogre_icon"; the enum name is lowercased
		// before it is joined.
		get { return "c_card_mon_" + CreatureType.ToString().ToLower() + "_icon"; }
	}
	
	public string SuitIcon
	{
		get { return "c_card_mon_" + CreatureType.ToString().ToLower() + "_edge_icon"; }
	}

	public string AssetId
	{
		// The asset id is the GameObject's name, so renaming the object changes the id.
		get { return name; }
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
