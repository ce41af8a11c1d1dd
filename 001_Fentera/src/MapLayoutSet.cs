/*
 * Named collection of map layout definitions that also acts as a card holder by listing the cards
 * placed in its layouts. Each entry points to a definition through an asset link or an older
 * direct reference, preferring the link. A matching link type lets other data refer to a set
 * through the asset manager's set library.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System;
using System.Collections.Generic;

public class MapLayoutSet : MonoBehaviour, ICardHolder, IAsset, ISerializationCallbackReceiver
{
	[Serializable]
	public class Entry
	{
		/// <summary>
		/// The former names keep values saved under older field names when the data loads.
		/// </summary>
		[FormerlySerializedAs("Data")]
		[FormerlySerializedAs("Definition")]
		[SerializeField]
		private MapLayoutDefinition m_definitionPrefab;

        [SerializeField]
        private MapLayoutDefinitionLink m_definitionLink;

        public MapLayoutDefinition Definition
		{
			get
			{
				// The link wins when it resolves and the direct reference is only a fallback;
				// assigning a definition switches the entry to a link and clears the fallback.
				MapLayoutDefinition tableData = m_definitionLink.Resolve();
				if (tableData != null)
				{
					return tableData;
				}

				return m_definitionPrefab;
			}
			set
			{
				m_definitionLink = new MapLayoutDefinitionLink(value);
				m_definitionPrefab = null;
			}
        }
	}

	[SerializeField]
    private string m_id;

    [SerializeField, HideInInspector]
    private string m_assetGuid;

    [SerializeField]
    private bool m_assetVisible;

	[SerializeField]
	private List<Entry> m_entries = new List<Entry>();

	public string Id
	{
		get { return m_id; }
		set { m_id = value; }
	}

	public List<Entry> Entries
	{
		get { return m_entries; }
	}

	/// <summary>
	/// Lazy iterator over every card in every slot of every entry's layout; it skips entries
	/// without a definition, card data without an id, and ids the card manager cannot resolve or
	/// that appear while no card manager exists. A card is yielded once per occurrence, so repeats
	/// are possible.
	/// </summary>
	public System.Collections.Generic.IEnumerable<Card> GetCards()
	{
		for(int i = 0; i < m_entries.Count; i ++)
		{
			Entry entry = m_entries[i];
			if(entry.Definition == null)
			{
				continue;
			}
			foreach(Fentera.Data.MapSlotData slotData in entry.Definition.Data.SlotData)
			{
				for(int j = 0; j < slotData.CardData.Count; j ++)
				{
					Fentera.Data.CardData card = slotData.CardData[j];
					string id = card.Id;
					if(id == null)
					{
						continue;
					}

					Card cardComponent = null;
					if(CardManager.Instance != null)
					{
						cardComponent = CardManager.Instance.GetCardById(id);
					}
					if(cardComponent != null)
					{
						yield return cardComponent;
					}
				}
			}
		}
    }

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
public class MapLayoutSetLink : AssetLink<MapLayoutSet>
{
    public MapLayoutSetLink()
    {
    }

    public MapLayoutSetLink(MapLayoutSet a_mapLayoutSet)
    {
        Set(a_mapLayoutSet);
    }

    public override Type Type
    {
        get { return typeof(MapLayoutSet); }
    }

    public override IAssetQuery<MapLayoutSet> AssetLibrary
    {
        get { return AssetManager.Instance.MapLayoutSets; }
    }
}
