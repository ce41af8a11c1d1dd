/*
 * Card attachment that lays out one icon per card trait in a grid and fades its panel out while
 * the card is hovered. Attaching subscribes to the card's hover event, forces the panel visible,
 * then rebuilds the icons. Detaching unsubscribes from the event.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardTraitPreview : CardAttachment {
	[SerializeField] private UIPanel m_panel = null;
	[SerializeField] private CardTraitPreviewIcon m_iconPrefab = null;
	[SerializeField] private UIGrid m_grid = null;

	private List<CardTraitPreviewIcon> m_icons = new List<CardTraitPreviewIcon>();

	//Instance methods:
	protected override void OnEnable() {
		base.OnEnable();
		m_grid.Reposition();
	}

	protected override void Attach( Card a_card ) {
		base.Attach( a_card );
		a_card.OnHovered += OnCardHovered;
		// Resets alpha to 1 so the panel starts shown until the next hover event arrives.
		OnCardHovered( null, false );
		Set( a_card );
	}

	protected override void Detach() {
		base.Detach();
		Card.OnHovered -= OnCardHovered;
	}

	private void Set( Card a_card ) {
		// Old icons are destroyed before the rebuild, so attaching again does not stack a second
		// set of icons.
		for ( int i = m_icons.Count - 1; i >= 0; --i ) {
			DestroyImmediate( m_icons[i].gameObject );
		}
		m_icons.Clear();
		m_grid.Reposition();

		foreach ( Card.CardTrait cardTrait in a_card.CardTraits ) {
			CardTraitPreviewIcon icon = ObjectUtils.Instantiate( m_iconPrefab, m_grid.transform, true ) as CardTraitPreviewIcon;
			m_icons.Add( icon );
			icon.Set( cardTrait.Trait );
		}
		m_grid.Reposition();
	}

	private void OnCardHovered( Card a_card, bool a_hover ) {
		m_panel.alpha = a_hover ? 0f : 1f;
	}
}
