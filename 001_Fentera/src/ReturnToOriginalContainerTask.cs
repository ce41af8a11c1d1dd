/*
 * Sends the agent card back to the most recent container in its history that is not a transient
 * one: card zoom, card choice, wheel spin or any inventory container. SendCard uses that
 * TargetContainer. When none qualifies, a card instantiated on demand is discarded and any other
 * card goes to the deck manager's default container for its card type. The action ends right
 * after.
 */
using System.Collections.Generic;
using System.Linq;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Name("Return to Previous Container")]
[Category("Card")]
public class ReturnToOriginalContainerTask : SendCardTask
{
	// PROPERTIES: ------------------------------------------------------------------

	protected override string info { get { return "Return " + agentInfo + " to Previous Container"; } }

	private IEnumerable<CardContainer> InvalidContainers
	{
		get
		{
			// Can't return to card zoom, card choice, wheel spin or inventory containers

			yield return UI3D.Instance.CardZoom.Container;
			yield return UI3D.Instance.CardChoice.Container;
			yield return DeckManager.Instance.WheelSpinContainer;

			UIInventory inventory = UIInventory.Instance;
			foreach (CardContainer container in inventory.Containers)
			{
				yield return container;
			}
		}
	}

	
	protected override CardContainer TargetContainer
	{
        get
        {
            List<Card.ContainerHistory> entries = this.Card.History;
            // History is read from newest to oldest. For example, history [slot A, zoom container]
            // returns slot A, and a history made only of excluded containers returns null.
            for(int i = entries.Count - 1; i >= 0; i--)
            {
                Card.ContainerHistory entry = entries[i];
                CardContainer container = entry.Container;

                // InvalidContainers is enumerated again for each entry, reading the singletons
                // each time.
                if(!InvalidContainers.Contains(container))
                {
                    return container;
                }
            }

            return null;
        }
	}

	protected override void SendCard(Card a_card)
	{
		CardContainer container = this.TargetContainer;
		if(container == null)
		{
			if (a_card.CardData.InstantiatedOnDemand)
			{
				// The container stays null, so the Back call below is skipped for a discarded
				// card.
				Card.Discard(a_card);  
			}
			else 
			{              
                container = DeckManager.Instance.GetDefaultContainer(this.Card.CardType);
			}
		}
		if(container != null)
		{
			a_card.Back(container);
		}

		this.EndAction();
	}
}
