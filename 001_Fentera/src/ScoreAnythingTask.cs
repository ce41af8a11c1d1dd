/*
 * Adds a fixed number of points from the blackboard to a chosen score category on the player. The
 * entry is tagged "generic" rather than with a card id, and the action then ends.
 */
using Fentera.Data;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Scoring")]
[Name("Add General Score")]
public class ScoreAnythingTask : ActionTaskCard {

	[SerializeField, HideInInspector]
	public BBParameter<ScoreCategoryEnum> m_scoreCategory = new BBParameter<ScoreCategoryEnum>();
	[SerializeField, HideInInspector]
	public BBParameter<int> m_quantity = new BBParameter<int>();
	
	protected override string info {
		get {
			string info = base.info;

			info += "\n add "+m_quantity+" points to "+m_scoreCategory;

			return info;
		}
	}
	
	protected override void OnExecute() {
		base.OnExecute ();

		// The "generic" tag stands where ScoreTask passes the scoring card's id.
		Player.Instance.AddScore(m_scoreCategory.value, "generic", m_quantity.value);

		EndAction();
	}

}
