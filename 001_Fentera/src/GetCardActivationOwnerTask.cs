/*
 * Base for actions that get the owner card the card processor reports for this graph, take that
 * card's activation owner, and let a subclass turn it into a T.
 */
using NodeCanvas.Framework;
using UnityEngine;

public abstract class GetCardActivationOwnerTask<T> : ActionTask where T : class {

	[SerializeField, HideInInspector]
	public BBParameter<T> m_target = new BBParameter<T>();

	protected GetCardActivationOwnerTask() {
	}

	protected override string info {
		get {
			return base.info +
				   " and store in " + m_target;
		}
	}

	protected override void OnExecute() {
		var target = default(T);
		var card = CardProcessor.GetOwnerCard(ownerSystem);
		if (card != null) {
			var cardProcessorOwner = card.ActivationOwner;
			if (cardProcessorOwner != null) {
				target = GetCardActivationOwner(cardProcessorOwner);
			}
		}
		// With no card or no owner, the target is overwritten with null instead of being left
		// alone.
		m_target.value = target;
		EndAction();
	}

	protected abstract T GetCardActivationOwner(ICardProcessorOwner a_cardProcessorOwner);
}
