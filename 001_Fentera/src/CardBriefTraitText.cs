/*
 * Shows one trait's title on a label and clears the text for a null trait. It also exposes the
 * label's UIButtonColor so callers can tint it.
 */
using UnityEngine;

public class CardBriefTraitText : MonoBehaviour {
	[SerializeField] private UILabel m_label = null;

	public UIButtonColor LabelColour { get{ return m_label.GetComponent<UIButtonColor>(); } }

	//Instance methods:
	public void Set( Trait a_trait ) {
		if ( a_trait == null ) {
			m_label.text = string.Empty;
		}
		else {
			UIUtils.SetLabelText( m_label, a_trait.Title, a_trait.StringLibrary );
		}
	}
}
