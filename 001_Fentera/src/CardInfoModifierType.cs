/*
 * Labels a modifier card as a blessing or a curse using the global strings; non-modifier cards
 * leave the label unchanged.
 */
using System;
using UnityEngine;

public class CardInfoModifierType : CardInfoComponent
{
	[SerializeField]
	private UILabel m_label;

	public override void SetCard(Card a_card, CardInfoPanel a_cardInfoPanel)
	{
		ModifierCard modifierCard = a_card as ModifierCard;
		if (modifierCard != null)
		{
			switch (modifierCard.Type)
			{
			case ModifierCard.ModifierType.Blessing:
				UIUtils.SetLabelText(m_label, GlobalStrings.Instance.Blessing);
				break;
			case ModifierCard.ModifierType.Curse:
				UIUtils.SetLabelText(m_label, GlobalStrings.Instance.Curse);
				break;
			// Any modifier type besides these two throws ArgumentOutOfRangeException.
			default:
				throw new ArgumentOutOfRangeException();
			}
		}
	}
}
