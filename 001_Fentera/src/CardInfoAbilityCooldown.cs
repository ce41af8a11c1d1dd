/*
 * Shows an equipment card's ability cooldown as a number; other card types leave the counter text
 * as it was.
 */
using UnityEngine;

public class CardInfoAbilityCooldown : CardInfoComponent
{
	[SerializeField]
	private UILabel m_counter;

	public override void SetCard(Card a_card, CardInfoPanel a_cardInfoPanel)
	{
		EquipmentCard equipmentCard = a_card as EquipmentCard;
		if (equipmentCard != null)
		{
			m_counter.text = equipmentCard.AbilityCooldown.ToString();
		}
	}
}
