/*
 * Shows the current challenge's title and one trait icon per trait of its card, and marks which of
 * those traits the hovered deck-builder card has. Icons are rebuilt only when the challenge
 * instance differs from the one seen at the last enable. This keeps m_icons in the card's trait
 * order, which the hover handler relies on when it indexes icons by position.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChallengeTraitCategoryInfo : MonoBehaviour
{
	[SerializeField]
	private UILabel m_label;

	[SerializeField]
	private TraitIcon m_iconPrefab;

	[SerializeField]
	private UIGrid m_grid;

	private Challenge m_lastChallenge;

	private List<TraitIcon> m_icons = new List<TraitIcon>();

	private void OnEnable()
	{
		Challenge instance = Challenge.Instance;
		if (m_lastChallenge != instance)
		{
			Card card = Challenge.Instance.Card;
			UIUtils.SetLabelText(m_label, card.Title, card.StringLibrary);
			// Old icons are destroyed immediately, before the grid repositions.
			for (int i = m_icons.Count - 1; i >= 0; i--)
			{
				Object.DestroyImmediate(m_icons[i].gameObject);
			}
			m_icons.Clear();
			m_grid.Reposition();
			foreach (Card.CardTrait cardTrait in instance.Card.CardTraits)
			{
				TraitIcon traitIcon = ObjectUtils.Instantiate(m_iconPrefab, m_grid.transform);
				traitIcon.Set(cardTrait.Trait, cardTrait.Resource);
				m_icons.Add(traitIcon);
			}
			m_grid.Reposition();
			m_lastChallenge = instance;
		}
		RegisterEvents();
	}

	private void OnDisable()
	{
		DeregisterEvents();
	}

	private void RegisterEvents()
	{
		// Deregistering first means the handler is never subscribed twice.
		DeregisterEvents();
		if (DeckBuilder.Instance != null)
		{
			DeckBuilder.Instance.OnActiveModeBuildCardHoveredEvent += OnBuildCardHovered;
		}
	}

	private void DeregisterEvents()
	{
		if (DeckBuilder.Instance != null)
		{
			DeckBuilder.Instance.OnActiveModeBuildCardHoveredEvent -= OnBuildCardHovered;
		}
	}

	private void OnBuildCardHovered(Card a_card)
	{
		Challenge instance = Challenge.Instance;
		// For a null or unseen card, every icon is set to false.
		bool isSeen = a_card != null && Card.IsSeen(a_card, ProfileManager.Instance.Profile);
		int index = 0;
		foreach (Card.CardTrait cardTrait in instance.Card.CardTraits)
		{
			bool hasTrait = false;
			if (isSeen)
			{
				hasTrait = Card.CardHasTrait(a_card, cardTrait.Trait);
			}
			m_icons[index].SetChallengeTrait(hasTrait);
			index++;
		}
	}
}
