using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The strip of cards the player picks from (chance cards, shop stock, peeked cards...). A task
/// sets a choice up with its cards, prompt and actions, reacts to the picks, and ends the choice,
/// taking back whatever cards are left in the strip.
/// </summary>
public class CardChoice : MonoBehaviour
{
	/// <summary>
	/// One choice. The continue action runs when a card on the page is selected, the cancel action
	/// when cancel is pressed on a card, and the fallthrough cancel action when cancel is pressed
	/// off the cards. Actions left null are not offered.
	/// </summary>
	public class ChoiceData
	{
		public IStringLibraryReader text;
		public object[] textArgs;
		public List<Card> cards;
		public Action<UISelectable> continueAction;
		public IStringLibraryReader continueText;
		public Action<UISelectable> cancelAction;
		public IStringLibraryReader cancelText;
		public Action<UISelectable> fallthroughCancelAction;
		public IStringLibraryReader fallthroughCancelText;
		/// <summary>
		/// Discards the cards still in the strip from an earlier choice before dealing these.
		/// </summary>
		public bool clearExistingCards;
		public StringLibrary contextStringLibrary;
		/// <summary>
		/// A gamble between unknown cards: laid out with the gambit layout.
		/// </summary>
		public bool gambit;
		/// <summary>
		/// The choice takes focus without hovering a card.
		/// </summary>
		public bool hideSelection;
	}

	[SerializeField]
	private AltCardBrowser m_browser = null;
	[SerializeField]
	private CardContainerLayout m_defaultLayoutPrefab = null;
	[SerializeField]
	private CardContainerLayout m_gambitLayoutPrefab = null;
	[SerializeField]
	private float m_dealMaxTotalDuration = 1.0f;
	/// <summary>
	/// Seconds one swap of a shuffle takes at speed 1; a higher speed swaps faster.
	/// </summary>
	[SerializeField]
	private float m_shuffleSwapDuration = 0.3f;

	private ChoiceData m_data;

	public AltCardBrowser Browser
	{
		get { return m_browser; }
	}

	public CardContainer Container
	{
		get { return m_browser.Container; }
	}

	public UISelectableGroup SelectableGroup
	{
		get { return Container.SelectableGroup; }
	}

	/// <summary>
	/// Deals the choice's cards into the strip and gives it focus; a_callback runs once every card
	/// has arrived.
	/// </summary>
	public void SetupChoice(ChoiceData a_data, Action a_callback = null)
	{
		m_data = a_data;

		if (a_data.clearExistingCards && Container.Cards.Count > 0)
		{
			Card.Discard(new CardBatchDeal.Data
			{
				Cards = new List<Card>(Container.Cards)
			});
		}

		CardContainerLayout layoutPrefab = a_data.gambit && m_gambitLayoutPrefab != null ? m_gambitLayoutPrefab : m_defaultLayoutPrefab;
		if (layoutPrefab != null && Container.LayoutPrefab != layoutPrefab)
		{
			Container.SetLayout(layoutPrefab);
		}

		UISelectableGroup group = SelectableGroup;
		group.TitleContextText = a_data.text;
		group.TitleContextParams = a_data.textArgs;
		group.ContextStringLibrary = a_data.contextStringLibrary;
		group.SelectContextText = a_data.continueAction != null ? a_data.continueText : null;
		group.CancelContextText = a_data.cancelAction != null ? a_data.cancelText : null;
		group.CancelAction = a_data.cancelAction;

		UISelectable fallthrough = group.FallthroughSelectable;
		if (fallthrough != null)
		{
			fallthrough.CancelAction = a_data.fallthroughCancelAction;
			fallthrough.CancelContextText = a_data.fallthroughCancelAction != null ? a_data.fallthroughCancelText : null;
		}

		m_browser.OnPageItemSelected = a_data.continueAction;

		List<Card> cards = a_data.cards != null ? new List<Card>(a_data.cards) : new List<Card>();
		m_browser.ResetLayout();
		m_browser.Layout.CardCount = Container.Cards.Count + cards.Count;

		if (cards.Count == 0)
		{
			OnCardsDealt(a_data, a_callback);
			return;
		}

		Card.Deal(new CardBatchDeal.Data
		{
			Cards = cards,
			ToContainer = Container,
			MaxTotalDuration = m_dealMaxTotalDuration,
			Callback = (d) => OnCardsDealt(a_data, a_callback)
		});
	}

	private void OnCardsDealt(ChoiceData a_data, Action a_callback)
	{
		// A choice ended or replaced while its cards were still flying is left alone.
		if (m_data != a_data)
		{
			return;
		}

		// The choice takes the selection from whatever blocked it while the cards were dealt.
		UISelectableGroup group = SelectableGroup;
		UISelection.UnlockGroup(group);
		if (a_data.hideSelection)
		{
			if (UISelection.TrySetGroup(group, false))
			{
				UISelection.TryClearHover(group);
				UISelection.LockGroup(group, group);
			}
		}
		else if (UISelection.TrySetGroup(group, true))
		{
			UISelection.LockGroup(group, group);
		}

		if (a_callback != null)
		{
			a_callback();
		}
	}

	/// <summary>
	/// Ends the choice and hands back the cards still in the strip, for the caller to move on.
	/// Focus stays locked on the strip until the caller unlocks it.
	/// </summary>
	public List<Card> EndChoice()
	{
		m_data = null;

		UISelectableGroup group = SelectableGroup;
		group.TitleContextText = null;
		group.TitleContextParams = null;
		group.ContextStringLibrary = null;
		group.SelectContextText = null;
		group.CancelContextText = null;
		group.CancelAction = null;

		UISelectable fallthrough = group.FallthroughSelectable;
		if (fallthrough != null)
		{
			fallthrough.CancelAction = null;
			fallthrough.CancelContextText = null;
		}

		m_browser.OnPageItemSelected = null;

		return new List<Card>(Container.Cards);
	}

	/// <summary>
	/// Shuffles the strip in view: a_count times two cards trade places, each swap taking the swap
	/// duration divided by a_speed.
	/// </summary>
	public IEnumerator AnimatedShuffle(int a_count, float a_speed)
	{
		CardContainer container = Container;
		float duration = m_shuffleSwapDuration / Mathf.Max(0.01f, a_speed);

		for (int i = 0; i < a_count; i++)
		{
			List<Card> cards = container.Cards;
			if (cards.Count < 2)
			{
				yield break;
			}

			int first = UnityEngine.Random.Range(0, cards.Count);
			int second = UnityEngine.Random.Range(0, cards.Count - 1);
			if (second >= first)
			{
				second++;
			}

			Card firstCard = cards[first];
			Card secondCard = cards[second];
			container.MoveCardIndex(firstCard, second);
			container.MoveCardIndex(secondCard, first);

			// A reposition started elsewhere replaces this one without calling back, so the wait is
			// also bounded by time.
			bool done = false;
			float elapsed = 0.0f;
			container.RepositionCards(duration, 0.0f, null, () => done = true);
			while (!done && elapsed < duration + 1.0f)
			{
				elapsed += Time.deltaTime;
				yield return null;
			}
		}
	}
}
