using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller for tampering card contents into deck after deal.
/// </summary>
public class DeckTamperer : MonoBehaviour {

	/// <summary>
	/// Tamper data to create deck changes sequence with
	/// </summary>
	public class TamperData {

		/// <summary>
		/// Method signature to supply the container to deal to
		/// </summary>
		public delegate CardContainer ContainerDelegate(Card a_card);

		/// <summary>
		/// Method signature to supply the container index to deal to
		/// </summary>
		public delegate int IndexDelegate(CardContainer a_container);

		/// <summary>
		/// Cards to tamper into the deck
		/// </summary>
		public List<Card> Cards = new List<Card>();

		/// <summary>
		/// Delegate method to get container dealing to
		/// </summary>
		public ContainerDelegate GetTargetContainer;

		/// <summary>
		/// Transition for dealing tampered cards
		/// </summary>
		public ITransition Transition;

		/// <summary>
		/// Delegate method to get index in container for tampering
		/// </summary>
		public IndexDelegate GetTargetIndex;

		/// <summary>
		/// Is arranging after tamper needed
		/// </summary>
		public bool Arrange = true;

		/// <summary>
		/// Should cards be destroyed after dealing tamper
		/// </summary>
		public bool Temporary;

		/// <summary>
		/// Acceleration of dealing tampering cards (1f steady)
		/// </summary>
		public float TamperDisplayAcceleration = 1f;
	}

	/// <summary>
	/// List of tamper types
	/// </summary>
	public enum TamperType {
		/// <summary>
		/// Tampering during the first deal sequence of a quest
		/// </summary>
		FirstDealSequence,

		/// <summary>
		/// Tampering within dungeon deals
		/// </summary>
		DungeonDeal,

		/// <summary>
		/// Default deck changes
		/// </summary>
		Default,
	}

	/// <summary>
	/// Deck changes temporary container presenting tamper data
	/// </summary>
	[SerializeField]
	private CardContainer m_deckChangesDeck;

	/// <summary>
	/// Deck changes container to present tamper data
	/// </summary>
	[SerializeField]
	private CardContainer m_deckChangesContainer;

	/// <summary>
	/// Pending tamper data to be applied during each tamper iteration
	/// </summary>
	private Queue<TamperData> m_tamperQueue = new Queue<TamperData>();

	/// <summary>
	/// Deck changes deck
	/// </summary>
	public CardContainer DeckChangesDeck { get { return m_deckChangesDeck; } }

	/// <summary>
	/// Queue tamper data to be applied
	/// </summary>
	public void EnqueueTamperData(TamperData a_tamperData) {
		// Queue data
		m_tamperQueue.Enqueue(a_tamperData);
	}

	/// <summary>
	/// Perform tamper operation
	/// </summary>
	public IEnumerator Tamper(bool a_waitOnEndAnimation, TamperType a_tamperType, Action a_callback = null) {
		// Get change deck transform data
		Transform changesDeckTransform = m_deckChangesDeck.transform;
		// The parent and local transform are captured before any animation runs, because the
		// "attach" event reparents the deck to the dealer model and it is put back once all queued
		// tampers finish.
		Transform changesDeckParent = changesDeckTransform.parent;
		Vector3 changesDeckPosition = changesDeckTransform.localPosition;
		Quaternion changesDeckRotation = changesDeckTransform.localRotation;
		Vector3 changesDeckScale = changesDeckTransform.localScale;

		// Configure tamper dealer animation data
		Dealer.Animation dealerAnim = GetStartDealAnimation(a_tamperType);
		// Only the first animation carries the attach handler; later iterations pass null so the
		// deck is attached once per Tamper call.
		AnimatorEvents.AnimationEventDelegate onDealerAnim = OnDealerDeckChangesStartEvent;

		// Loop until all tampers have been applied
		while(m_tamperQueue.Count > 0) {
			// Play tampering animation
			yield return StartCoroutine(Dealer.Instance.PlayAnimationAndWait(dealerAnim, onDealerAnim));

			// Dequeue next tamper data
			TamperData tamperData = m_tamperQueue.Dequeue();

			// Perform tamper
			yield return StartCoroutine(Tamper(tamperData));

			// Switch follow-up tampering animations
			dealerAnim = Dealer.Animation.DeckChangesNext;
			// Follow-up tampers play DeckChangesNext with no event handler, since the deck is
			// already attached to the dealer.
			onDealerAnim = null;
		}

		// Get dealer animation to exit tampering
		Dealer.Animation animation = GetEndDealAnimation(a_tamperType);

		// Check if should wait on animation
		if(a_waitOnEndAnimation) {
			// Play ending animation and wait for finish
			yield return StartCoroutine(Dealer.Instance.PlayAnimationAndWait(animation, null));
		} else {
			// Simply play animation
			Dealer.Instance.PlayAnimation(animation, null);
		}

		// Restore change deck transform parent
		changesDeckTransform.parent = changesDeckParent;
		// Local values are restored after reparenting, so the deck returns to the same pose
		// relative to its original parent.
		changesDeckTransform.localPosition = changesDeckPosition;
		changesDeckTransform.localRotation = changesDeckRotation;
		changesDeckTransform.localScale = changesDeckScale;

		// Run callback
		if(a_callback != null) {
			// The callback runs only after the transform is restored, so it always sees the deck
			// back in place.
			a_callback();
		}
	}

	/// <summary>
	/// Get dealer animation to start deck changes
	/// </summary>
	private Dealer.Animation GetStartDealAnimation(TamperType a_tamperType) {
		// Check specialty tampering
		switch(a_tamperType) {
		// Tamper
		case TamperType.FirstDealSequence:
			// Only FirstDealSequence has its own start animation; DungeonDeal and Default both
			// start with DeckChangesStart.
			return Dealer.Animation.DealTamper;
		}

		// Default
		return Dealer.Animation.DeckChangesStart;
	}

	/// <summary>
	/// Get dealer animation to end deck changes
	/// </summary>
	private Dealer.Animation GetEndDealAnimation(TamperType a_tamperType) {
		// Check specialty tampering
		switch(a_tamperType) {
		// Tamper
		case TamperType.FirstDealSequence:
			// DungeonDeal ends without returning the dealer to idle, unlike the Default type.
			return Dealer.Animation.DealTamperEnd;
		// Dungeon deal
		case TamperType.DungeonDeal:
			// Hide deal deck animation
			return Dealer.Animation.DeckChangesEnd;
		}

		// Default
		return Dealer.Animation.DeckChangesEndToIdle;
	}

	/// <summary>
	/// Tamper with card contents in deck
	/// </summary>
	private IEnumerator Tamper(TamperData a_tamperData) {
		// Make a queue of alterations to run
		var alterations = new Queue<List<Card>>();

		// Create separate lists for specified priority of card displaying
		var modifierCards = new List<Card>();
		// Each card goes into exactly one list, checked in the order below, so a card matching
		// several types lands in the first matching list.
		var equipmentCards = new List<Card>();
		var encounterCards = new List<Card>();
		var monsterCards = new List<Card>();
		var fortuneCards = new List<Card>();
		var otherCards = new List<Card>();

		// Sort tamper cards per priority
		foreach(Card card in a_tamperData.Cards) {
			// Modifier cards
			if(card is ModifierCard) {
				modifierCards.Add(card);
			}
				// Equipment cards
			else if(card is EquipmentCard) {
				equipmentCards.Add(card);
			}
			// Encounter cards
			else if(card is EncounterCard) {
				encounterCards.Add(card);
			}
			// Monster cards
			else if(card is MonsterCard) {
				monsterCards.Add(card);
			}
			// Fortune cards
			else if(card is FortuneCard) {
				fortuneCards.Add(card);
			}
			// Other cards
			else {
				otherCards.Add(card);
			}
		}

		// Fill alterations queue according to priority
		List<Card> newList = new List<Card>();
		if(modifierCards.Count > 0) {
			newList.AddRange(modifierCards);
		}
		if(equipmentCards.Count > 0) {
			newList.AddRange(equipmentCards);
		}
		if(encounterCards.Count > 0) {
			newList.AddRange(encounterCards);
		}
		if(monsterCards.Count > 0) {
			newList.AddRange(monsterCards);
		}
		if(fortuneCards.Count > 0) {
			newList.AddRange(fortuneCards);
		}
		if(otherCards.Count > 0) {
			newList.AddRange(otherCards);
		}
		if(newList.Count > 0) {
			alterations.Enqueue(newList);
		}

		// Begin tamper with changes
		while(alterations.Count > 0) {
			yield return StartCoroutine(ApplyAlteration(alterations.Dequeue(), a_tamperData));
		}
	}

	/// <summary>
	/// Apply deck alteration
	/// </summary>
	private IEnumerator ApplyAlteration(List<Card> a_alteration, TamperData a_tamperData) {
		// Set delay interval
		float interval = 0.2f;
		// The display spacing is capped so the whole fan takes at most 1.4 seconds: 10 cards give
		// 1.4 / 10 = 0.14 seconds each instead of 0.2.
		float totalIntervalTime = 1.4f;
		if(a_alteration.Count * interval > totalIntervalTime) {
			interval = totalIntervalTime / a_alteration.Count;
		}

		// Check number of cards
		if(a_alteration.Count > 0) {
			// Check for hand layout
			HandLayout handLayout = m_deckChangesContainer.Layout as HandLayout;
			// With a hand layout, the offset starts at 1 - count so the fan shifts back by one
			// slot per extra card; 4 cards give an offset of -3.
			if(handLayout != null) {
				// Start container offset to negative tamper queue length
				handLayout.StartingOffset = -a_alteration.Count + 1;
			}

			// Deal new cards to change deck container to show as new
			foreach(var card in a_alteration) {
				// Deal card
				Card.Deal(card, m_deckChangesContainer, null);

				// Check if should skip animations
				if(a_tamperData.Transition == null || !a_tamperData.Transition.Skip) {
					// Set interval time for next card
					yield return new WaitForSeconds(interval);
					// An acceleration below 1 shrinks each later gap, above 1 grows it; at 1 the
					// spacing stays even.
					interval *= a_tamperData.TamperDisplayAcceleration;
				}
			}

			// Check if should skip animations
			if(a_tamperData.Transition == null || !a_tamperData.Transition.Skip) {
				// Wait for a second
				yield return new WaitForSeconds(1f);
			}
		}

		// Only tamper cards into decks in the correct order
		for(int i = a_alteration.Count - 1; i >= 0; i--) {
			// Get card
			var card = a_alteration[i];

			// Get target container
			CardContainer targetContainer = a_tamperData.GetTargetContainer(card);

			// Set default index to highest index
			int index = targetContainer.Cards.Count;

			// Check if a special index is set
			if(a_tamperData.GetTargetIndex != null) {
				// Set refined index based on current tamper method
				index = a_tamperData.GetTargetIndex(targetContainer);
			}

			// Set deal parameters according to tamper data
			Card.DealData dealData = new Card.DealData {
				Card = card,
				ToContainer = targetContainer,
				Index = index,
				Transition = a_tamperData.Transition,
				Arrange = a_tamperData.Arrange,
			};

			// Deal cards to tampering container
			Card.Deal(dealData);

			// Check if should skip animations
			if(a_tamperData.Transition == null || !a_tamperData.Transition.Skip) {
				// Wait for next frame
				yield return null;
			}

			// Check if tamper cards should be temporary
			if(a_tamperData.Temporary) {
				// Remove card from container
				targetContainer.RemoveCard(card, 0f);

				// Destroy card
				Destroy(card.gameObject);
			}
		}
	}

	/// <summary>
	/// Dealer animation callback event to attach deck changes card deck to the dealer
	/// </summary>
	private void OnDealerDeckChangesStartEvent(AnimatorEvents a_animatorEvents, AnimationEvent a_animationEvent) {
		// Check animation event
		switch(a_animationEvent.stringParameter) {
			// Deck attachment
		case "attach":
			// Attach deal deck to his model
			m_deckChangesDeck.transform.parent = Dealer.Instance.Model.FindAttachNode("Prop1");
			// Zeroing the local position and rotation snaps the deck onto the dealer's attach
			// node.
			m_deckChangesDeck.transform.localPosition = Vector3.zero;
			m_deckChangesDeck.transform.localRotation = Quaternion.identity;
			break;
		}
	}
}
