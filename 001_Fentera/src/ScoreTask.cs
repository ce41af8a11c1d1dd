/*
 * Scores the agent card's own point value into a chosen category on the player, under that card's
 * id, then ends the action.
 */
using Fentera.Data;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Scoring")]
[Name("Add Card Score")]
public class ScoreTask : ActionTaskCard {

	[SerializeField, HideInInspector]
	public BBParameter<ScoreCategoryEnum> m_scoreCategory = new BBParameter<ScoreCategoryEnum>();

	protected override string info {
		get {
			string info = base.info;

			info += "\n add points from "+agentInfo+" to "+m_scoreCategory;

			return info;
		}
	}
	
	protected override void OnExecute() {
		base.OnExecute ();

		// When the agent is missing or reports IsNull, nothing is scored, but the action still
		// ends so the graph carries on.
		if (agentObject != null && !agentObject.IsNull) {
			AddScore(Card, m_scoreCategory.value);
		}

		EndAction();
	}

	/// <summary>
	/// Both the id and the points come from the card's CardData.
	/// </summary>
	private void AddScore(Card a_card, ScoreCategoryEnum a_category) {
		CardData data = a_card.CardData;
		Player.Instance.AddScore(a_category, data.Id, data.ScoreValue);
	}


}
