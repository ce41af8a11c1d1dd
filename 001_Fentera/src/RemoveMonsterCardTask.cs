/*
 * Discards up to m_num monster cards from the encounter's combat spawner cards whose creature
 * types include m_creatureType, and can append each discarded card to the m_removedCards list.
 * When m_choice is set, it opens a card choice panel and stays running; each pick arrives in
 * DiscardChoice, which discards that card and decrements m_counter. When the counter reaches zero,
 * the cards left unpicked are dealt back and the action ends. Otherwise cards are picked
 * automatically, either at random or from the end of the list, and the action ends at once.
 * m_counter and m_cardChoice carry state from OnExecute to the handler.
 */
using System.Collections.Generic;
using Fentera.Data;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Name("Remove Monster Card")]
[Category("Card")]
public class RemoveMonsterCardTask : ActionTask 
{
	// VARIABLES: -------------------------------------------------------------------

	[SerializeField][HideInInspector]public BBParameter<int> m_num;
	[SerializeField][HideInInspector] public BBParameter<CreatureType> m_creatureType = new BBParameter<CreatureType>(CreatureType.Invalid);
	[SerializeField][HideInInspector] public BBParameter<bool> m_choice = new BBParameter<bool>(true);
	[SerializeField][HideInInspector] public BBParameter<bool> m_random = new BBParameter<bool>(true);
	[SerializeField][HideInInspector] public BBParameter<List<CardLink>> m_removedCards = new BBParameter<List<CardLink>>();

	/// <summary>
	/// Used only on the automatic path; cards picked by the player are discarded through the
	/// overload without a duration.
	/// </summary>
	private static readonly float DISCARD_DURATION = 2f;

	// OVERRIDES: ------------------------------------------------------------------

	private CardChoice m_cardChoice;
	private int m_counter;

	protected override void OnExecute()
	{
		m_cardChoice = UI3D.Instance.CardChoice;
		// m_counter is the number of cards still to remove. A value of zero or less removes
		// nothing and the action ends immediately.
		m_counter = (int)m_num;

		List<Card> validCards = new List<Card>();
		foreach (SpawnerCard card in Encounter.CombatSpawnerCards)
		{
			MonsterCard monsterCard = card as MonsterCard;
			if (monsterCard != null && monsterCard.ContainsCreatureType(m_creatureType))
			{
				validCards.Add(monsterCard);
			}
		}

		// Remove the correct number of cards
		if (m_counter > 0 && validCards.Count > 0)
		{
			// If we're using the Blackboard Variable, check if we want to prompt the player for a choice 
			if (m_choice.value)
			{
				// Clamped so the choice can finish once every valid card has been picked: m_num 3
				// with 2 valid cards gives a counter of 2. The prompt text still uses m_num.
				m_counter = Mathf.Min(m_counter, validCards.Count);
				// player choice -> create a choice panel and don't do anything else yet
				CardChoice.ChoiceData data = new CardChoice.ChoiceData()
				{
					text = (int)m_num <= 1 ? UIStrings.Instance.DiscardCardPrompt : UIStrings.Instance.DiscardCardsPrompt,
					textArgs = new string[] { m_num.ToString() },
					cards = validCards,
					continueAction = this.DiscardChoice,
					continueText = UIStrings.Instance.Discard
				};
				m_cardChoice.SetupChoice(data);
				// Returns without EndAction; the action keeps running until DiscardChoice ends it.
				return;
			}
			else
			{
				// automatic -> remove however many cards we need
				while (m_counter > 0 && validCards.Count > 0)
				{
					int index = 0;
					// The random index comes from the exclusive-max integer Range, so it always
					// lies between 0 and Count - 1.
					if (m_random.value)
					{
						// if we prefer randomness. generate a random number in order to select a card
						index = UnityEngine.Random.Range(0, validCards.Count);
					} 
					else 
					{
						//We're removing from the last element, instead of the first.
						index = validCards.Count - 1;
					}

					// Each chosen card is recorded in the blackboard list when one exists, then
					// discarded with DISCARD_DURATION.
					Card removedCard = validCards[index];
					
					if (m_removedCards != null && m_removedCards.value != null)
					{
						m_removedCards.value.Add(new CardLink(removedCard));
					}
					
					Card.Discard(removedCard, DISCARD_DURATION);
					// Removing the card from the candidates means no card is discarded twice. The
					// loop stops when the counter or the list runs out, so m_num 5 with 3 valid
					// cards removes 3.
					validCards.RemoveAt(index);
					m_counter--;
				}
			}
		}
		// Reached when there is nothing to remove or after the automatic loop finishes.
		this.EndAction();
	}


	// properties

	protected override string info
	{
		get
		{
			string text = "Remove " + m_num + " Monster Cards";
			if (m_removedCards != null && m_removedCards.value != null && !m_removedCards.isNone)
			{
				text += "\nstored into " + m_removedCards.ToString();
			}  

			return text;
		}
	}

	// HANDLERS: --------------------------------------------------------------------

	private void DiscardChoice(UISelectable a_selectable)
	{
		Card card = a_selectable.GetComponent<Card>();
		if (card != null)
		{
			// Move to a subsequent selected card.
			UISelectable nextSelectable = a_selectable.selectOnLeft ?? a_selectable.selectOnRight;
			// Hover moves to the left neighbour, or else the right one, so the selection does not
			// stay on the card being discarded.
			if (nextSelectable != null)
			{
				UISelection.TryHover(nextSelectable);
			}

			if (m_removedCards != null && m_removedCards.value != null)
			{
				m_removedCards.value.Add(new CardLink(card));
			}

			Card.Discard(card);
			m_counter--;

			// Update group title or continue
			UISelectableGroup group = m_cardChoice.SelectableGroup;
			if (m_counter <= 0)
			{
				// EndChoice returns the cards still in the panel; each is dealt back to the
				// activation container of that card taken as a SpawnerCard.
				List<Card> addBack = m_cardChoice.EndChoice();
				Card.Deal(new CardBatchDeal.Data
				{
					Cards = addBack,
					GetContainer = (Card c) => { return SpawnerCard.GetAcitvationContainer(c as SpawnerCard); }
				});

				UISelection.UnlockGroup(group);
				this.EndAction(true);
			}
			else
			{
				group.TitleContextText = (int)m_num <= 1 ? UIStrings.Instance.DiscardCardPrompt : UIStrings.Instance.DiscardCardsPrompt;
				// The title argument becomes the number discarded so far: m_num 3 and a counter of
				// 2 gives "1".
				group.TitleContextParams = new object[] { ((int)m_num - m_counter).ToString() };
				// Lays out the remaining choice cards again after one has left the container.
				m_cardChoice.Container.RepositionCards(null);
			}
		}
	}
}
