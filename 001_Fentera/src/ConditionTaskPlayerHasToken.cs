/*
 * Condition on a card link that passes when the resolved card's id is among the profile's token
 * owners, or when the card owns a pending token in the bowl. Each source is checked only if its
 * flag is set.
 */
using System.Linq;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

/// \ingroup CTG
/// \brief Check to see if player's token is in the profile/bowl
[Name("Has Token")]
public class ConditionTaskPlayerHasToken : ConditionTask<CardLink>
{
	[SerializeField, HideInInspector]
	public BBParameter<bool> m_checkProfile = new BBParameter<bool>();

	[SerializeField, HideInInspector]
	public BBParameter<bool> m_checkBowl = new BBParameter<bool>();

	protected override string info
	{
		get
		{
			string format = "Player has " + agentInfo + " token in ";
			if (m_checkProfile)
			{
				format += "profile";
				if (m_checkBowl)
				{
					format += " or ";
				}
			}
			if (m_checkBowl)
			{
				format += "bowl";
			}
			return format;
		}
	}

	/// <summary>
	/// Sources are tried in order and either match returns true. An unresolved card, or both flags
	/// off, yields false.
	/// </summary>
	protected override bool OnCheck()
	{
		Card card = agentObject.Resolve();
		if (card != null)
		{
			if (m_checkProfile.value)
			{
				if (ProfileManager.Instance.Profile.TokenOwners.Contains(card.CardData.Id))
				{
					return true;
				}
			}

			if (m_checkBowl.value)
			{
				if (TokenManager.Instance.Pending.Any(t => t.Owner.Id == card.CardData.Id))
				{
					return true;
				}
			}
		}

		return false;
	}

	protected override bool OnCheckPossibility()
	{
		return OnCheck();
	}
}
