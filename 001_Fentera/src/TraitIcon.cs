/*
 * Shows a trait's icon sprite and one background state, chosen from its resource type or its trait
 * type. It also sets the colour state of the attached UIButtonColor components. Set hides all four
 * state objects first, then turns on at most one.
 */
using System.Collections.Generic;
using UnityEngine;

public class TraitIcon : MonoBehaviour
{
	[SerializeField]
	private UISprite m_icon;

	[SerializeField]
	private UIButtonColor[] m_spriteColours;

	[SerializeField]
	private GameObject m_defaultState;

	[SerializeField]
	private GameObject m_positiveState;

	[SerializeField]
	private GameObject m_negativeState;

	[SerializeField]
	private GameObject m_abilityState;

	[SerializeField]
	private GameObject m_challengeTrait;

	/// <summary>
	/// The challenge-trait marker is not in this list, so Set leaves it as SetChallengeTrait last
	/// set it.
	/// </summary>
	private IEnumerable<GameObject> AllStates
	{
		get
		{
			yield return m_defaultState;
			yield return m_positiveState;
			yield return m_negativeState;
			yield return m_abilityState;
		}
	}

	private void Awake()
	{
		// Colours start in the Normal state, applied immediately.
		SetSpriteState(UIButtonColor.State.Normal);
	}

	public void SetSpriteState(UIButtonColor.State a_state)
	{
		for (int i = 0; i < m_spriteColours.Length; i++)
		{
			m_spriteColours[i].SetState(a_state, immediate: true);
		}
	}

	public void SetChallengeTrait(bool a_isChallengeTrait)
	{
		m_challengeTrait.SetActive(a_isChallengeTrait);
	}

	public void Set(Trait a_trait, TraitResource a_traitResource = null)
	{
		foreach (GameObject allState in AllStates)
		{
			allState.SetActive(value: false);
		}
		if (a_trait == null)
		{
			// A null trait clears the sprite and leaves every state hidden.
			m_icon.spriteName = string.Empty;
			return;
		}
		m_icon.spriteName = a_trait.IconSpriteName;
		TraitResourceAbility traitResourceAbility = a_traitResource as TraitResourceAbility;
		TraitResourceCooldown traitResourceCooldown = a_traitResource as TraitResourceCooldown;
		TraitCompanionAbility traitCompanionAbility = a_traitResource as TraitCompanionAbility;
		// Ability, cooldown and companion-ability resources take priority over the trait's own
		// type; any other trait type shows no state.
		if (traitResourceAbility != null || traitResourceCooldown != null || traitCompanionAbility != null)
		{
			m_abilityState.SetActive(value: true);
		}
		else if (a_trait.TraitType == Trait.Type.Neutral)
		{
			m_defaultState.SetActive(value: true);
		}
		else if (a_trait.TraitType == Trait.Type.Positive)
		{
			m_positiveState.SetActive(value: true);
		}
		else if (a_trait.TraitType == Trait.Type.Negative)
		{
			m_negativeState.SetActive(value: true);
		}
	}
}
