/*
 * An asset component that holds one pendulum swing time under a string id and a stored asset GUID.
 * It is paired with a serializable link type that resolves it through the asset manager's pendulum
 * difficulty library. Both serialization callbacks are empty.
 */
using System;
using UnityEngine;

public class PendulumSwingDifficulty : MonoBehaviour, IAsset, ISerializationCallbackReceiver
{
	#region Inspector
	[SerializeField]
	private string      m_id;
	[SerializeField]
	[HideInInspector]	// the link will get it from here.
	private string      m_assetGuid;

	[SerializeField]
	private float       m_time;
	#endregion

	public string Id { get { return m_id; } set { m_id = value; } }
	public float Time { get { return m_time; } }

	#region IAsset Implementation
	/// <summary>
	/// Returns the same field as Id, so a change through the Id setter also changes the asset id.
	/// </summary>
	public string AssetId { get { return m_id; } }
	public string AssetGuid { get { return m_assetGuid; } }
	#endregion

	public void OnAfterDeserialize() { }
	public void OnBeforeSerialize() { }
}

[Serializable]
public class PendulumSwingDifficultyLink : AssetLink<PendulumSwingDifficulty>
{
	public override Type Type { get { return typeof(PendulumSwingDifficulty); } }
	/// <summary>
	/// The link looks assets up in this library, so this asset type has to be registered there to
	/// resolve.
	/// </summary>
	public override IAssetQuery<PendulumSwingDifficulty> AssetLibrary { get { return AssetManager.Instance.PendulumSwingDifficulties; } }
}
