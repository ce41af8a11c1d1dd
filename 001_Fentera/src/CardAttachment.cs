/*
 * Base for components attached to a card. Attach requests an instance from the prefab's pool using
 * the card's transform, then stores the card through the virtual Attach. Detach runs the subclass
 * Detach hook and then hands the object to ObjectUtils.Destroy. Subclasses override both hooks to
 * subscribe to and unsubscribe from card events.
 */
using UnityEngine;

public abstract class CardAttachment : MonoBehaviour {
	protected CardAttachment() {
		//Do nothing.
	}

	//Properties:
	public Card Card { get { return m_card; } }

	//Static methods:
	public static T Attach<T>( T a_prefab, Card a_card ) where T : CardAttachment {
		Pool pool = PoolManager.Instance[ a_prefab as Object ];
		T attachment = pool.Get( a_card.transform ) as T;
		attachment.Attach( a_card );
		return attachment;
	}

	public static void Detach( CardAttachment a_cardBrief ) {
		a_cardBrief.Detach();
		ObjectUtils.Destroy( a_cardBrief.gameObject );
	}

	//Instance methods:
	protected virtual void OnEnable() {
		//Do nothing.
	}

	protected virtual void Update() {
		//Do Nothing.
	}

	protected virtual void Attach( Card a_card ) {
		m_card = a_card;
	}

	protected virtual void Detach() {
		//Do nothing.
	}

	//Member variables:
	private Card m_card = null;
}
