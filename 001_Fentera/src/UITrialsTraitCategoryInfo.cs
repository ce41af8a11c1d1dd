/*
 * Rebuilds a grid of trait icons each time the object is enabled. It destroys earlier icons, then
 * adds one icon for the first trait of the deck builder's adventure card and one for each resolved
 * optional trial card. OnBuildCardHovered marks each icon by whether a hovered card that the
 * profile has seen shares the challenge card's trait at the same index.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class UITrialsTraitCategoryInfo : MonoBehaviour 
{
	[SerializeField]
	private AdventureDeckBuilder m_deckBuilder;
	[SerializeField]
	private TraitIcon m_iconPrefab;
	[SerializeField]
	private UIGrid m_grid;

	private List<TraitIcon> m_icons = new List<TraitIcon>();
	
	private void OnEnable()
	{
		// DestroyImmediate removes the old icons at once, before the Reposition call below runs.
		for ( int i = m_icons.Count - 1; i >= 0; i-- )
    {
      DestroyImmediate( m_icons[i].gameObject );
    }

    m_icons.Clear();
    m_grid.Reposition();

		AdventureCard adventureCard = m_deckBuilder.AdventureCard;

		if ( adventureCard != null )
		{
			AddTrait( adventureCard );

			for ( int i = 0; i < adventureCard.Adventure.OptionalTrialCards.Count; i++ )
			{
				Card current = adventureCard.Adventure.OptionalTrialCards[i].Resolve();
				
				AddTrait( current );
			}
		}

    m_grid.Reposition();

		RegisterEvents();
	}
	
	private void OnDisable()
	{
		DeregisterEvents();
	}

	private void AddTrait( Card a_card )
	{
		// A card with no traits adds no icon, so icons need not match cards one to one.
		Card.CardTrait trait = a_card.CardTraits.FirstOrDefault();

		if ( trait != null )
		{
			TraitIcon icon = ObjectUtils.Instantiate<TraitIcon>( m_iconPrefab, m_grid.transform, true );
			
			icon.Set( trait.Trait, trait.Resource );
			
			m_icons.Add( icon );
		}
	}
	
	private void RegisterEvents()
	{
		DeregisterEvents();
	}
	
	private void DeregisterEvents()
	{
	}

	private void OnBuildCardHovered( Card a_card )
	{
    Challenge challenge = Challenge.Instance;

    // A null or unseen card leaves containsTrait false, so every icon is set to false.
    bool isCardSeen = a_card != null ? Card.IsSeen( a_card, ProfileManager.Instance.Profile ) : false;

    int index = 0;

    foreach ( Card.CardTrait trait in challenge.Card.CardTraits )
    {
      bool containsTrait = false;

      if ( isCardSeen )
      {
        containsTrait = Card.CardHasTrait( a_card, trait.Trait );
      }

			// The icon index follows the challenge card's trait order. m_icons must hold at least
			// that many icons, or the indexing throws.
			m_icons[index].SetChallengeTrait( containsTrait );

      index++;
    }
	}
}
