/*
 * Adds the blackboard amount to the card's weapon damage when the card is a weapon EquipmentCard.
 * Other cards are left untouched, and the action ends either way.
 */
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Card")]
public class ModifyWeaponDamage : ActionTaskCard
{
	[SerializeField, HideInInspector]
	public BBParameter<int> m_value = new BBParameter<int>();

	protected override void OnExecute()
	{
		EquipmentCard card = this.Card as EquipmentCard;
		if (card != null && card.EquipmentCategory == Equipment.EquipmentType.Weapon)
		{
			int value = m_value == null ? 0 : m_value.value;
			card.WeaponDamage += value;
		}
		EndAction();
	}
}
