/*
 * Builds a trait panel for one card: one icon per trait in a grid, an optional text label per
 * trait in a second grid, an optional score readout, and a background sized to the icon count. Set
 * first clears everything spawned for the previous card, then attaches the new one and anchors the
 * panel to the card on screen. Disabling the component also clears the spawned children.
 * Subclasses react through OnAttach and OnDetach.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardTraitSummary : MonoBehaviour {
	[SerializeField] private UIGrid m_iconGrid = null;
	[SerializeField] private TraitIcon m_iconPrefab = null;
	[SerializeField] private UISprite m_iconBackground = null;

	[SerializeField] private UIGrid m_textGrid = null;
	[SerializeField] private CardBriefTraitText m_textPrefab = null;

	[SerializeField] private GameObject m_scoreGameObject = null;
	[SerializeField] private UILabel m_scoreLabel = null;

	[SerializeField] private Transition m_transition = null;

	private List<TraitIcon> m_icons = new List<TraitIcon>();
	private List<CardBriefTraitText> m_text = new List<CardBriefTraitText>();

	private Card m_card = null;

	//Properties:
	public Transition Transition { get { return m_transition; } }

	//Instance methods:
	protected virtual void OnEnable() {
		//Do nothing.
	}

	protected virtual void OnDisable() {
		CleanUp();
	}

	protected virtual void Update() {
		//Do nothing.
	}

	protected virtual void OnAttach( Card a_card ) {
		//Do nothing.
	}

	protected virtual void OnDetach( Card a_card ) {
		//Do nothing.
	}
	
	/// <summary>
	/// Detach runs even on the first call, when m_card is null. Passing null only clears the panel
	/// and attaches nothing.
	/// </summary>
	public void Set( Card a_card ) {
		Detach( m_card );
		Attach( a_card );
	}

	private void Attach( Card a_card ) {
		m_card = a_card;
		if ( m_card != null ) {
			// Requires a WorldToScreenAnchor on this object, which follows the card through the 3D
			// UI camera.
			WorldToScreenAnchor a = GetComponent<WorldToScreenAnchor>();
			a.Set( UI3D.Instance.UICamera.cachedCamera, m_card.gameObject );

			// The order of addition is the grid order: the token trait first, then the shard
			// trait, then the card's own traits.
			if ( m_card.CanGiveTokens ) {
				AddCardTrait( DeckBuilder.Instance.TokenCardTrait );
			}

			IEnumerable<Card.CardTrait> traits = m_card.CardTraits;

			// For an unseen card while the deck builder is active, only the traits the deck
			// builder reports as unseen are listed, not all of the card's traits.
			bool seen = Card.IsSeen( m_card, ProfileManager.Instance.Profile );
			if ( !seen && DeckBuilder.Instance.IsActive ) {
				traits = DeckBuilder.Instance.GetUnseenTraits( m_card );
			}

			// Equipment cards never show a shard trait. UpdateBBFields is called on the shard type
			// before its trait is read.
			if ( !( a_card is EquipmentCard ) ) {
				if ( ShardManager.CanGiveShard( a_card, ProfileManager.Instance.Profile ) ) {
					ShardType shardType = a_card.ShardType.ShardInstance;
					shardType.UpdateBBFields();
					AddCardTrait( shardType.Trait );
				}
			}
			
			foreach ( Card.CardTrait ct in traits ) {
				AddCardTrait( ct );
			}

			//Make sure the sprite background is sufficient to hold all the traits
			float globalYPos = m_iconBackground.transform.localPosition.y;
			float extension = ( m_iconGrid.cellHeight * 0.5f );

			// Height is cellHeight times the icon count, plus twice the background's local y minus
			// half a cell. With cellHeight 40, three icons and y 30 that is 120 + 2 * 10 = 140.
			// Width is unchanged.
			m_iconBackground.size = new Vector2( m_iconBackground.size.x, ( ( m_iconGrid.cellHeight * m_icons.Count ) + ( ( globalYPos - extension ) * 2 ) ) );

			//Set the score
			if ( m_scoreGameObject != null ) {
				//Will automatically hide the score gameobject if not a trial card, or in a trial challenge
				if ( a_card is TrialCard && Challenge.Instance != null && Challenge.Instance.IsScored ) {
					m_scoreGameObject.SetActive( true );
					m_scoreLabel.text = a_card.CardData.ScoreValue.ToString();
				}
				else {
					m_scoreGameObject.SetActive( false );
				}
			}

			m_iconGrid.Reposition();
			if ( m_textGrid != null ) {
				m_textGrid.Reposition();
			}

			OnAttach( m_card );
		}
	}

	private void AddCardTrait( Card.CardTrait a_cardTrait ) {
		//Set the highlight if this trait matches one of the ones the player is about to face
		UIButtonColor.State state = UIButtonColor.State.Normal;
		bool isChallengeTrait = false;
		IEnumerable<Card.CardTrait> currentChallenge = Challenge.Instance.Card.CardTraits;
		foreach( TraitCategory category in a_cardTrait.Trait.Categories ) {
			foreach( Card.CardTrait challengeTrait in currentChallenge) {
				foreach( TraitCategory challengeCategory in challengeTrait.Trait.Categories ) {
					if( category == challengeCategory ) {
						isChallengeTrait = true;
						// The break leaves only the innermost loop, so scanning continues. The
						// flag can only turn true, so the result is unaffected.
						break;
					}
				}
			}
		}

		TraitIcon icon = ObjectUtils.Instantiate( m_iconPrefab, m_iconGrid.transform, true ) as TraitIcon;
		m_icons.Add( icon );
		icon.Set( a_cardTrait.Trait, a_cardTrait.Resource );
		icon.SetSpriteState( state );
		icon.SetChallengeTrait( isChallengeTrait );

		if ( m_textPrefab != null ) {
			CardBriefTraitText traitText = ObjectUtils.Instantiate( m_textPrefab, m_textGrid.transform, true ) as CardBriefTraitText;
			m_text.Add( traitText );
			traitText.Set( a_cardTrait.Trait );

			UIButtonColor buttonTransition = traitText.LabelColour;
			if ( buttonTransition != null ) {
				buttonTransition.SetState( state, true );
			}
		}
	}

	private void Detach( Card a_card ) {
		CleanUp();

		OnDetach( a_card );
	}

	protected void CleanUp() {
		// DestroyImmediate removes the children at once, so the Reposition that follows no longer
		// counts them.
		for ( int i = m_icons.Count - 1; i >= 0; --i ) {
			DestroyImmediate( m_icons[i].gameObject );
		}
		m_icons.Clear();
		m_iconGrid.Reposition();

		for ( int i = m_text.Count - 1; i >= 0; --i ) {
			DestroyImmediate( m_text[i].gameObject );
		}
		m_text.Clear();
		if ( m_textGrid != null ) {
			m_textGrid.Reposition();
		}
	}
}
