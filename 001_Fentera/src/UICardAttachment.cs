/*
 * Keeps a 2D UI element over a card. Each LateUpdate projects the card's world position to the
 * screen with the 3D UI camera, then back into world space with the 2D UI camera, and adds
 * m_offset. Setting the card triggers OnSet.
 */
using UnityEngine;

public class UICardAttachment : MonoBehaviour {
	private Card m_Card;

	[SerializeField] private Vector3 m_offset = Vector3.zero;

	//Properties:
	public Card Card{ get{ return m_Card; } }

	//Instance Methods:
	public void Set( Card a_card ) {
		m_Card = a_card;
		OnSet();
	}

	protected virtual void OnSet() {
		//Do nothing.
	}

	protected virtual void LateUpdate() {
		if( Card != null ) {
			UpdatePosition();
		}
	}

	protected virtual void UpdatePosition() {
		Vector3 screenpos = UI3D.Instance.UICamera.cachedCamera.WorldToScreenPoint( Card.transform.position );
		screenpos.z = 0;

		Vector3 finalPos = UI2D.Instance.UICamera.cachedCamera.ScreenToWorldPoint( screenpos ) + m_offset;
		transform.position = finalPos;
	}
}
