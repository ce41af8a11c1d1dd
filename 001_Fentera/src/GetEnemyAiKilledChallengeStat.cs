/*
 * Asks the challenge statistics how many enemy AI creatures of the chosen type were killed in the
 * current challenge, stores the count in a blackboard int, then ends.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Challenge Stats")]
[Name("Get Enemy AI Killed Count")]
public class GetEnemyAIKilledChallengeStat : ActionTask {

	[SerializeField, HideInInspector]
	public BBParameter<CreatureType> m_creatureType;

	[SerializeField, HideInInspector]
	public BBParameter<int> m_target;

	protected override string info {
		get {
			return "Get number of " + m_creatureType + " killed this challenge";
		}
	}

	protected override void OnExecute() {
		m_target.value = ChallengeStats.Instance.GetEnemyAIOfTypeKilledCount(m_creatureType.value);
		EndAction();
	}
}
