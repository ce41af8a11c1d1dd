/*
 * Overwrites one stat count on the agent equipment card's data with a blackboard int. Agents that
 * are not equipment cards are skipped, and the action ends either way.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Equipment")]
[Name("Set Equipment Stat")]
public class SetEquipmentStatTask : ActionTaskCard
{

	[SerializeField, HideInInspector]
	public EquipmentCard.EquipmentStatType m_equipmentStatType;
	[SerializeField, HideInInspector]
	public BBParameter<int> m_value = new BBParameter<int>();

	protected override void OnExecute()
	{
		EquipmentCard equipment = Card as EquipmentCard;
		if (equipment != null)
		{
			// The lookup is keyed by stat type and the card data's id, not by this card instance.
			Fentera.Data.EquipmentData data = EquipmentStats.Instance.GetDataForCard(m_equipmentStatType, equipment.CardData.Id);
			data.Count = m_value.value;
		}

		EndAction();
	}
}
