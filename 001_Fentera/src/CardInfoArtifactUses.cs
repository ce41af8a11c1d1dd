/*
 * Shows how many uses an equipment card has, or an infinite sprite in place of the count.
 */
using UnityEngine;

public class CardInfoArtifactUses : CardInfoComponent
{
	[SerializeField]
	private UILabel m_counter;

	[SerializeField]
	private UISprite m_infiniteSprite;

	public override void SetCard(Card a_card, CardInfoPanel a_cardInfoPanel)
	{
		EquipmentCard equipmentCard = a_card as EquipmentCard;
		if (equipmentCard != null)
		{
			// A quantity of -1 hides the number and shows the infinite sprite; a quantity of 3
			// shows the label "3".
			if (equipmentCard.ArtifactQuantity == -1)
			{
				m_counter.gameObject.SetActive(false);
				m_infiniteSprite.gameObject.SetActive(true);
			}
			else
			{
				m_counter.text = equipmentCard.ArtifactQuantity.ToString();
				m_counter.gameObject.SetActive(true);
				m_infiniteSprite.gameObject.SetActive(false);
			}
		}
	}
}
