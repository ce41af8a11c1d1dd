/*
 * Action task that banishes its agent card and ends from the banish callback, or at once when no
 * card resolves.
 */
using UnityEngine;
using NodeCanvas.Framework;
using NodeCanvas.BehaviourTrees;
using ParadoxNotion.Design;

[Name("Banish Card")]
[Category("Card")]
public class BanishCardTask : ActionTaskCard
{
	protected override void OnExecute()
	{
	    Card card = Card;
        if (card == null)
        {
            EndAction();
            return;
        }

        // Callback is OnBanish, so the action stays running until the banish finishes.
        Card.DealData data = new Card.DealData()
        {
            Card = card,
            Callback = OnBanish
        };

        Card.Banish(data);
    }

    private void OnBanish(Card a_card, CardContainer a_container)
    {
        EndAction();
    }
}
