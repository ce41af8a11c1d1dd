/*
 * Keeps a title label and a progress counter in step with each bound deck builder mode. OnEnable
 * subscribes to every binding's mode and fills its labels, OnModeUpdated refreshes the bindings
 * for the mode that changed, and OnDisable unsubscribes.
 */
using UnityEngine;

using System.Collections.Generic;

using Fentera;

public class UIAdventureDeckBuilderInfo : MonoBehaviour 
{
  /// <summary>
  /// Each binding pairs one mode with the two labels that show it.
  /// </summary>
  [System.Serializable]
	public class Binding
	{
		public AdventureDeckBuilderMode Mode;
		public UILabel Title;
		public UILabel Counter;
	}
	
  [SerializeField]
  private StringLink m_counterString;

	[SerializeField]
	private List<Binding> m_bindings = new List<Binding>();
	
	private void OnEnable()
	{
    for ( int i = 0; i < m_bindings.Count; i++ )
    {
			Binding current = m_bindings[i];

			current.Mode.OnUpdated += OnModeUpdated;
			
			UpdateLabels( current );
    }
	}

	private void OnDisable()
	{
    for ( int i = 0; i < m_bindings.Count; i++ )
    {
			Binding current = m_bindings[i];

			current.Mode.OnUpdated -= OnModeUpdated;
    }
	}
	
	private void OnModeUpdated( AdventureDeckBuilderMode a_mode )
	{
    for ( int i = 0; i < m_bindings.Count; i++ )
    {
			Binding current = m_bindings[i];
			
			// Several bindings may name the same mode, and all of them are refreshed.
			if ( current.Mode == a_mode )
			{
				UpdateLabels( current );
			}
    }
	}
	
	private void UpdateLabels( Binding a_binding )
	{
		UIUtils.SetLabelText( a_binding.Title, a_binding.Mode.Title );

		// The counter text is m_counterString formatted with the mode's Progress and
		// TotalRequired.
		UIUtils.SetLabelText( a_binding.Counter,
		                      m_counterString,
		                      a_binding.Mode.Progress,
		                      a_binding.Mode.TotalRequired );
	}
}
