using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The minigame tuning a dungeon plays with: one chance shuffle per chance difficulty and one
/// pendulum swing per pendulum difficulty, in the order of their enums (Easy first).
/// </summary>
public class DungeonDifficulty : MonoBehaviour, IAsset, ISerializationCallbackReceiver
{
	#region Inspector
	[SerializeField]
	private string      m_id;
	[SerializeField]
	[HideInInspector]	// the link will get it from here.
	private string      m_assetGuid;

	[SerializeField]
	private List<ChanceShuffleDifficultyLink> m_chanceShuffles = new List<ChanceShuffleDifficultyLink>();
	[SerializeField]
	private List<PendulumSwingDifficultyLink> m_pendulumSwings = new List<PendulumSwingDifficultyLink>();
	#endregion

	public string Id { get { return m_id; } set { m_id = value; } }

	#region IAsset Implementation
	public string AssetId { get { return m_id; } }
	public string AssetGuid { get { return m_assetGuid; } }
	#endregion

	/// <summary>
	/// A difficulty past the end of the list uses the last entry, so a short list still covers
	/// every difficulty. Returns null when the list is empty.
	/// </summary>
	public ChanceShuffleDifficulty GetChanceShuffle(ChanceDifficulty a_difficulty)
	{
		if (m_chanceShuffles.Count == 0)
		{
			return null;
		}

		int index = Mathf.Clamp((int)a_difficulty, 0, m_chanceShuffles.Count - 1);
		return m_chanceShuffles[index].Resolve();
	}

	public PendulumSwingDifficulty GetPendulumSwing(Pendulum.PendulumDifficulty a_difficulty)
	{
		if (m_pendulumSwings.Count == 0)
		{
			return null;
		}

		int index = Mathf.Clamp((int)a_difficulty, 0, m_pendulumSwings.Count - 1);
		return m_pendulumSwings[index].Resolve();
	}

	public void OnAfterDeserialize() { }
	public void OnBeforeSerialize() { }
}
