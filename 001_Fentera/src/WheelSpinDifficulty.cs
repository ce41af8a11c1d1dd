/*
 * An asset component that holds a wheel spin's turn duration, out duration and out variance under
 * a string id and a stored asset GUID. It is paired with a serializable link type that resolves it
 * through the asset manager's wheel spin difficulty library. Both serialization callbacks are
 * empty.
 */
using System;
using UnityEngine;

public class WheelSpinDifficulty : MonoBehaviour, IAsset, ISerializationCallbackReceiver
{
	#region Inspector
	[SerializeField]
	private string      m_id;
	[SerializeField]
	[HideInInspector]	// the link will get it from here.
	private string      m_assetGuid;

	[SerializeField]
	private float       m_turnDuration;
	[SerializeField]
	private float       m_outDuration;
	[SerializeField]
	private float       m_outVariance;
	#endregion

	public string Id { get { return m_id; } set { m_id = value; } }
	public float TurnDuration { get { return m_turnDuration; } }
	public float OutDuration { get { return m_outDuration; } }
	public float OutVariance { get { return m_outVariance; } }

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
public class WheelSpinDifficultyLink : AssetLink<WheelSpinDifficulty>
{
	public override Type Type { get { return typeof(WheelSpinDifficulty); } }
	/// <summary>
	/// The link looks assets up in this library, so this asset type has to be registered there to
	/// resolve.
	/// </summary>
	public override IAssetQuery<WheelSpinDifficulty> AssetLibrary { get { return AssetManager.Instance.WheelSpinDifficulties; } }
}
