/*
 * Shows the deck builder's current mode instructions while that mode has a current choice, and
 * hides the label otherwise. Subscriptions are chained from the builder's mode event to the mode's
 * choice event to the choice's update event. Each handler moves its subscription when the mode or
 * choice changes, and OnDisable removes all of them.
 */
using UnityEngine;

public class UIAdventureDeckBuilderChoice : MonoBehaviour 
{
	[SerializeField]
	private UILabel m_label;
	[SerializeField]
	private Transition m_transition;
	[SerializeField]
	private AdventureDeckBuilder m_deckBuilder;

	private AdventureDeckBuilderMode m_currentMode;
	private AdventureDeckBuilderMode.Choice m_currentChoice;

	private void OnEnable()
	{
		m_deckBuilder.OnModeSet += OnModeSet;

		// The handler is called straight away so the label matches the builder's state on enable,
		// without waiting for the next event.
		OnModeSet( m_deckBuilder.CurrentMode );
	}
	
	private void OnDisable()
	{
		m_deckBuilder.OnModeSet -= OnModeSet;
		
		if ( m_currentMode != null )
		{
			m_currentMode.OnCurrentChoiceSet -= OnChoiceSet;
		}
		if ( m_currentChoice != null )
		{
			m_currentChoice.OnChoiceUpdated -= OnChoiceUpdated;
		}
		
		// Cleared on disable so re-enabling subscribes afresh; choice handlers added earlier are
		// removed above.
		m_currentMode = null;
		m_currentChoice = null;
	}
	
	private void OnModeSet( AdventureDeckBuilderMode a_mode )
	{
		if ( m_currentMode != null && m_currentMode != a_mode )
		{
			m_currentMode.OnCurrentChoiceSet -= OnChoiceSet;
		}
		
		m_currentMode = a_mode;

		if ( m_currentMode != null )
		{
			m_currentMode.OnCurrentChoiceSet += OnChoiceSet;
			
			OnChoiceSet( m_currentMode.CurrentChoice );
		}
		else
		{
			OnChoiceSet( null );
		}
	}

	private void OnChoiceSet( AdventureDeckBuilderMode.Choice a_choice )
	{
		// Unsubscribing from the previous choice first means updates from a choice that is no
		// longer current cannot reach the label.
		if ( m_currentChoice != null )
		{
			m_currentChoice.OnChoiceUpdated -= OnChoiceUpdated;
		}	
		
		m_currentChoice = a_choice;

		if ( m_currentChoice != null )
		{
			m_currentChoice.OnChoiceUpdated += OnChoiceUpdated;
			
			OnChoiceUpdated( m_currentChoice );
		}
		else
		{
			OnChoiceUpdated( null );
		}
	}
	
	private void OnChoiceUpdated( AdventureDeckBuilderMode.Choice a_choice )
	{
		// The text comes from the mode's Instructions and InstructionsParams. The choice only
		// decides whether the label is shown.
		if ( m_currentMode != null && a_choice != null )
		{
			m_transition.SetAutoShow();
		
			UIUtils.SetLabelText( m_label, m_currentMode.Instructions, m_currentMode.InstructionsParams );
		}
		else
		{
			m_transition.SetAutoHide( false );
		}
	}
}
