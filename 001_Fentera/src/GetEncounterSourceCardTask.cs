/*
 * Stores the encounter's source as a card link; a source that is not a Card gives a link built
 * from null.
 */
using Fentera.Data;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Name("Get Encounter Source (Card)")]
public class GetEncounterSourceCardTask : GetEncounterSourceTask {

	[SerializeField, HideInInspector]
	public BBParameter<CardLink> m_target = new BBParameter<CardLink>();

	public GetEncounterSourceCardTask() {
	}

	protected override void ProcessEncounterSource(IEncounterSource a_encounterSource) {
		m_target.value = new CardLink(a_encounterSource as Card);
	}
}
