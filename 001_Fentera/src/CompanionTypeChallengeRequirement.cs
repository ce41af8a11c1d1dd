/*
 * A challenge requirement that passes when the companion cards in the player's deck together cover
 * every companion type flag set in the inspector.
 */
using System.Collections.Generic;
using Fentera.Data;
using UnityEngine;

public class CompanionTypeChallengeRequirement : MonoBehaviour, IChallengeRequirement
{
	[SerializeField]
	private CompanionType m_companionTypes;

	[SerializeField]
	private StringLink m_requirementText;

	public bool Check(Challenge a_challenge, List<ChallengeData> a_challengeData)
	{
		var comp = (CompanionType)0;
		var cards = Player.Instance.DeckCardSet.Cards;

		for (int i = 0; i < cards.Count; i++)
		{
			var companionCard = cards[i] as CompanionCard;
			if (companionCard != null)
			{
				comp |= companionCard.CompanionTypeMask;
			}
		}

		// Example: required flags A|B with deck companions A and B|C give A|B|C, which covers A|B,
		// so the check passes. A zero mask always passes.
		return (comp & m_companionTypes) == m_companionTypes;
	}

	public IStringLibraryReader RequirementText { get { return m_requirementText; } }


	public StringLibrary RequirementTextStringLibrary { get { return UIManager.StringLibrary; } }
}
