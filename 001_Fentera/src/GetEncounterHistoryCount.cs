/*
 * Reads one of three history counters (profile, dungeon, dungeon level) from the encounter prefab
 * of the task's card into a blackboard int. When the card is not an encounter card, the target
 * keeps its value.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Encounter")]
[Name("Get Encounter History Count")]
public class GetEncounterHistoryCount : ActionTaskCard {

	public enum HistoryType {
		Profile,
		Dungeon,
		DungeonLevel,
	}

	[SerializeField, HideInInspector]
	public BBParameter<HistoryType> m_historyType = new BBParameter<HistoryType>();

	[SerializeField, HideInInspector]
	public BBParameter<int> m_target = new BBParameter<int>();

	protected override void OnExecute() {
		var card = this.Card as EncounterCard;
		if (card != null) {

			m_target.value = GetHistoryCount(card, m_historyType);
		}
		EndAction();
	}

	private int GetHistoryCount(EncounterCard a_card, HistoryType a_type) {
		switch (a_type) {
			case HistoryType.Profile:
				return a_card.EncounterPrefab.HistoryCount;
			case HistoryType.Dungeon:
				return a_card.EncounterPrefab.DungeonHistoryCount;
			case HistoryType.DungeonLevel:
				return a_card.EncounterPrefab.LevelHistoryCount;
		}
		// Reached only for a value outside the three named cases.
		return 0;
	}
}
