/*
 * Shows an equipment card's token unlock goal and the player's progress toward it. It stays hidden
 * for unseen cards when m_hideIfUnseen is set, when DisplayGoalProgress says no progress applies,
 * and for non-equipment cards.
 */
using UnityEngine;

public class CardInfoEquipmentTokenDescription : CardInfoComponent
{
	[SerializeField]
	private UILabel m_descriptionLabel;

	[SerializeField]
	private UILabel m_requirementsLabel;

	[SerializeField]
	private StringLink m_progressString;

	[SerializeField]
	private StringLink m_completeString;

	public override void SetCard(Card a_card, CardInfoPanel a_cardInfoPanel)
	{
		// Hidden up front, so each early return below leaves it hidden.
		base.gameObject.SetActive(false);
		if (m_hideIfUnseen && !Card.IsSeen(a_card, ProfileManager.Instance.Profile))
		{
			base.gameObject.SetActive(false);
		}
		else
		{
			if (!DisplayGoalProgress(a_card))
			{
				return;
			}
			// Only an equipment card has a token unlock goal; other card types stay hidden.
			EquipmentCard equipmentCard = a_card as EquipmentCard;
			if (equipmentCard == null)
			{
				return;
			}
			UIUtils.SetLabelText(m_descriptionLabel, equipmentCard.TokenUnlockGoal.UnlockDescription, equipmentCard.StringLibrary);
			int goalProgress = EquipmentStats.GetGoalProgress(equipmentCard, EquipmentStats.Instance.GetDataForCard(equipmentCard));
			// A goal type of None shows the description with an empty requirements line.
			if (equipmentCard.TokenUnlockGoal.GoalTime == EquipmentCard.EquipmentStatType.None)
			{
				m_requirementsLabel.text = string.Empty;
				base.gameObject.SetActive(true);
				return;
			}
			int quantity = (int)equipmentCard.TokenUnlockGoal.Quantity;
			// Progress 3 against quantity 5 fills the progress string with 3 and 5; progress of 5
			// or more shows the complete string.
			if (goalProgress >= quantity)
			{
				UIUtils.SetLabelText(m_requirementsLabel, m_completeString);
			}
			else
			{
				UIUtils.SetLabelText(m_requirementsLabel, m_progressString, goalProgress, quantity);
			}
			base.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// True if the card can give tokens, its token owner won this challenge, or shards are enabled
	/// and the card can give a shard.
	/// </summary>
	private bool DisplayGoalProgress(Card a_card)
	{
		if (a_card.CanGiveTokens || (a_card.TokenOwner != null && a_card.TokenOwner.WonThisChallenge))
		{
			return true;
		}
		if (!ShardManager.DISABLE_SHARDS && ShardManager.CanGiveShard(a_card, ProfileManager.Instance.Profile))
		{
			return true;
		}
		return false;
	}
}
