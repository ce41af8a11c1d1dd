/*
 * Trait summary that reveals extra transitions once a card has stayed attached for m_hoverDuration
 * seconds. Attaching starts a countdown that Update runs down; when it reaches zero every hover
 * transition auto-shows. Detaching stops the countdown and auto-hides the transitions.
 */
using UnityEngine;

public class HoverCardTraitSummary : CardTraitSummary {
	[SerializeField] private Transition[] m_hoverTransitions = null;

	private float m_hoverTimer = 0f;
	[SerializeField] private float m_hoverDuration = 1.5f;

	protected override void OnEnable() {
		base.OnEnable();
		foreach ( Transition transition in m_hoverTransitions ) {
			transition.SetMenuShow();
		}
	}

	protected override void Update() {
		base.Update();
		if ( m_hoverTimer > 0f ) {
			m_hoverTimer -= Time.deltaTime;
			// A timer of zero means idle, so ShowText fires once per attach.
			if ( m_hoverTimer <= 0f ) {
				ShowText();
			}
		}
	}

	protected override void OnAttach( Card a_card ) {
		base.OnAttach( a_card );
		m_hoverTimer = m_hoverDuration;
	}

	protected override void OnDetach( Card a_card ) {
		base.OnDetach( a_card );
		m_hoverTimer = 0f;
		foreach ( Transition transition in m_hoverTransitions ) {
			transition.SetAutoHide(true);
		}
	}

	private void ShowText() {
		foreach ( Transition transition in m_hoverTransitions ) {
			transition.SetAutoShow();
		}
		m_hoverTimer = 0f;
	}
}
