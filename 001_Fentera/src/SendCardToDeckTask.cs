/*
 * Sends the agent card back to the default deck container for its card type. After release from
 * the player, it deals the card there and ends the action.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Name("Send Card To Deck")]
[Category("Card")]
public class SendCardToDeckTask : SendCardTask
{
	public SendCardToDeckTask() {

	}

	protected override CardContainer TargetContainer {
		get {
			// The container depends on the card's type, so Card must be set whenever this is read.
			return DeckManager.Instance.GetDefaultContainer(Card.CardType);
		}
	}

    protected override string info {
        get {
			return string.Format("Send {0} to Deck", agentInfo);
        }
    }

	protected override void SendCard(Card a_card) {
		var dd = new Card.DealData() {
			Card = Card,
			ToContainer = TargetContainer
		};
		Card.Deal(dd);

		EndAction();
	}

}
