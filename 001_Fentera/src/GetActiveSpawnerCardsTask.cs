/*
 * Appends a link for each combat spawner card of the encounter that fits the team mask to a
 * blackboard list. The list is not cleared first, and nothing is gathered when it is missing.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Collections.Generic;
using UnityEngine;

[Name("Get Active Spawner Cards")]
[Category("Card")]
public class GetActiveSpawnerCardsTask : ActionTask {

	[SerializeField, HideInInspector]
	public BBParameter<List<CardLink>> m_bbCards = new BBParameter<List<CardLink>>();

	[SerializeField, HideInInspector]
	public BBParameter<TeamType> m_team = new BBParameter<TeamType>();

	protected override string info {
		get {
			string info = "Get Active Spawner Cards";
			info += "\non team " + m_team;
			if (m_bbCards != null && m_bbCards.value != null && !m_bbCards.isNone) {
				info += "\nstored into " + m_bbCards;
			}
			return info;
		}
	}

	protected override void OnExecute() {
		if (m_bbCards != null && m_bbCards.value != null) {
			foreach (SpawnerCard spawnerCard in Encounter.CombatSpawnerCards) {
				// A card passes only if all its team flags are in the mask: with mask A|B, team A
				// passes and team A|C does not.
				if ((spawnerCard.Team & m_team.value) == spawnerCard.Team) {
					m_bbCards.value.Add(new CardLink(spawnerCard));
				}
			}
		}

		EndAction();
	}
}
