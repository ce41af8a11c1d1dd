/*
 * Asset describing a token's look: the model and effect set prefabs that Token.Init passes to
 * AnimatedProp.Setup, plus a sprite name. It implements IAsset, with AssetId returning the same
 * value as Id.
 */
using UnityEngine;

public class TokenAppearance : MonoBehaviour, IAsset, ISerializationCallbackReceiver
{
	[SerializeField]
	private string m_id;

	/// <summary>
	/// Serialized but hidden in the inspector. It is the GUID that asset lookups use.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	private string m_assetGuid;

	[SerializeField]
	private Model m_modelPrefab;

	[SerializeField]
	private EffectSet m_effectSetPrefab;

	[SerializeField]
	private string m_spriteName;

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

	public Model ModelPrefab
	{
		get
		{
			return m_modelPrefab;
		}
	}

	public EffectSet EffectSetPrefab
	{
		get
		{
			return m_effectSetPrefab;
		}
	}

	public string SpriteName
	{
		get
		{
			return m_spriteName;
		}
	}

	public string AssetId
	{
		get
		{
			return m_id;
		}
	}

	public string AssetGuid
	{
		get
		{
			return m_assetGuid;
		}
	}

	public void OnAfterDeserialize()
	{
	}

	public void OnBeforeSerialize()
	{
	}
}
