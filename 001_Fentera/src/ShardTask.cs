/*
 * Runs one of three shard operations on the agent card: bet, win or lose, chosen by a blackboard
 * parameter. Each runs as a coroutine that ends the action when it finishes. Losing goes to the
 * shard manager, which is handed the completion callback. Winning goes to the shard manager when
 * there is no agent card. Otherwise it goes to equipment stats for the player's matching equipped
 * card, or for a reserved copy when that is allowed. With no action set, the task ends at once.
 */
using System;
using System.Collections;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Shards")]
[Name("Bet-Win-Lose Shards")]
public class ShardTask : ActionTaskCard
{
	public enum Action
	{
		Bet,
		Win,
		Lose
	}

	/// <summary>
	/// When true, a win on equipment that is not equipped may go to a reserved card with the same
	/// card data Id.
	/// </summary>
	[SerializeField]
	[HideInInspector]
	public bool m_allowReserved;

	[SerializeField]
	[HideInInspector]
	public BBParameter<Action> m_shardAction = new BBParameter<Action>();

	protected override string info
	{
		get
		{
			string prefix = base.info;

			string objectName = agentObject != null ? agentObject.Id : "this";

			prefix = $"{prefix}\n{m_shardAction} shard on {objectName}";
			return prefix;
		}
	}

	protected override void OnExecute()
	{
		base.OnExecute();

		if (!m_shardAction.isNull)
		{
			switch (m_shardAction.value)
			{
				case Action.Bet:
					StartCoroutine(BetShard());
					break;

				case Action.Lose:
					StartCoroutine(LoseShard());
					break;

				case Action.Win:
					StartCoroutine(WinShard());
					break;
			}
		}
		else
		{
			EndAction();
		}
	}

	private IEnumerator BetShard()
	{
		// Bet only waits one frame and then completes; it calls no manager.
		yield return null;

		OnActionComplete();
	}

	private IEnumerator LoseShard()
	{
		// LoseBet is given OnActionComplete as its callback, so the action ends only when the
		// manager calls it.
		yield return StartCoroutine(ShardManager.Instance.LoseBet(OnActionComplete));
	}

	private IEnumerator WinShard()
	{
		// Without an agent card, the win is applied through the shard manager rather than to a
		// piece of equipment.
		if (agentObject == null || agentObject.IsNull)
		{
			yield return StartCoroutine(ShardManager.Instance.WinBet());
			OnActionComplete();
		}
		else
		{
			Card agentCard = agentObject.Resolve();

			EquipmentCard equipCard = agentCard as EquipmentCard;
			if (equipCard != null)
			{
				bool canWinShard = false;
				// Matching is by card data Id, not by instance, so any inventory copy of the same
				// card qualifies.
				EquipmentCard eCard = GetEquippedCard(equipCard.CardData.Id);
				if (eCard != null)
				{
					canWinShard = eCard != null && eCard.IsEquipped;
				}

				if (m_allowReserved && !canWinShard)
				{
					eCard = GetReservedCard(equipCard.CardData.Id);
					if (eCard != null)
					{
						canWinShard = eCard != null;
					}
				}

				if (canWinShard)
				{
					yield return StartCoroutine(EquipmentStats.Instance.WinEquipmentShard(eCard));
				}
			}
			// This is reached when the agent is not equipment and when no match is found, so this
			// branch ends the action in every case.
			OnActionComplete();
		}
	}

	private void OnActionComplete()
	{
		EndAction();
	}

	/// <summary>
	/// Returns the first equipped card whose data Id matches, or null. GetReservedCard below does
	/// the same over the reserve.
	/// </summary>
	private EquipmentCard GetEquippedCard(string a_id)
	{
		foreach (EquipmentCard eCard in Player.Instance.InventoryData.EquippedCards)
		{
			if (eCard.CardData.Id == a_id)
			{
				return eCard;
			}
		}
		return null;
	}

	private EquipmentCard GetReservedCard(string a_id)
	{
		foreach (EquipmentCard eCard in Player.Instance.InventoryData.Reserve)
		{
			if (eCard.CardData.Id == a_id)
			{
				return eCard;
			}
		}
		return null;
	}
}
