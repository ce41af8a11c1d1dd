/*
 * For an equipment card, looks up the chosen stat's data for the card's id and stores how many
 * entries it holds; other cards leave the target unchanged.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Equipment")]
[Name("Get Equipment Stat")]
public class GetEquipmentStatTask : ActionTaskCard {

	[SerializeField, HideInInspector]
	public EquipmentCard.EquipmentStatType m_equipmentStatType;

	[SerializeField, HideInInspector]
	public BBParameter<int> m_target = new BBParameter<int>();

	protected override void OnExecute() {
		var card = Card as EquipmentCard;
		if (card != null) {
			var info = EquipmentStats.Instance.GetDataForCard(m_equipmentStatType, card.CardData.Id);
			m_target.value = info.Count;
		}

		EndAction();
	}
}
