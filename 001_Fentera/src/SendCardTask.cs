/*
 * Base for card-moving tasks. It releases the agent card from the player toward a subclass-chosen
 * container and passes SendCard as the callback; OnExecute itself never ends the action, so
 * SendCard must.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Task.AllowNullAgent]
public abstract class SendCardTask : ActionTaskCard {

	protected abstract CardContainer TargetContainer { get; }

	protected sealed override void OnExecute() {
		Card card = Card;

		if (card == null) {
			EndAction();
			return;
		}

		card.ReleaseFromPlayer(TargetContainer, SendCard);
	}

	protected abstract void SendCard(Card a_card);

}
