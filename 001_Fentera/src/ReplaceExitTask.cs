/*
 * Replaces the card on top of the map layout's exit slot with a new EncounterCard created from
 * m_replacementCard in the same slot, then reveals it and ends from the reveal callback. If the
 * map, layout, exit slot or top card is missing, nothing is replaced and the action ends at once.
 * GetCards reports the replacement card to ICardHolder users only when it is set directly rather
 * than through the blackboard.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Map")]
[Name("Replace Exit")]
public class ReplaceExitTask : ActionTask, ICardHolder 
{   
	// VARIABLES: -------------------------------------------------------------------

	[SerializeField][HideInInspector]public BBParameter<CardLink> m_replacementCard = default(BBParameter<CardLink>);

	// PUBLIC METHODS: --------------------------------------------------------------

	protected override void OnExecute()
    {
		EncounterCard newExitCard = null;

		CardContainer cardContainer = null;

		// Remove old exit
		Map map = Map.Instance;
		if (map != null) 			
		{
			MapLayout mapLayout = map.MapLayout;
			if (mapLayout != null) 
			{
				MapLayoutSlot exitSlot = mapLayout.ExitSlot;
				if (exitSlot != null) 
				{
					Card exitCard = exitSlot.TopCard;
					if (exitCard != null) 
					{
						cardContainer = exitSlot;
						// The old card is removed from the slot with zero duration before its
						// GameObject is destroyed, and the new card is created into that same
						// slot.
						cardContainer.RemoveCard(exitCard, 0f);
						UnityEngine.Object.Destroy(exitCard.gameObject);

						// create new exit
						newExitCard = Card.Create(this.m_replacementCard.value.Resolve(), cardContainer) as EncounterCard;
						// Marks the card as created at runtime; ReturnToOriginalContainerTask
						// discards such cards when they have no earlier container to return to.
						newExitCard.CardData.InstantiatedOnDemand = true;
					}
				}
			}
		} 

		// Reveal
		if (newExitCard != null) 
		{
			EncounterCard.Reveal(new EncounterCard.RevealData {
				Cards = new EncounterCard[] { newExitCard },
				Callback = this.OnCardPlaced
			});
		} 
		else 
		{
			OnCardPlaced();
		}
    }

    public IEnumerable<Card> GetCards()
    {
        // A blackboard-bound link is not known until runtime, so it is not reported.
        if (!this.m_replacementCard.useBlackboard && this.m_replacementCard.value != null)
        {
            yield return this.m_replacementCard.value.Resolve();
        }
    }


    //  ---------------------------
    // HANDLERS: 
    //  ---------------------------

    private void OnCardPlaced()
    {
        this.EndAction(true);
    }
}
