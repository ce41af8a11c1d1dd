/*
 * Customisation state in which the player picks one card for the active slot from a carousel. On
 * entry it deals the cards of the slot's type into the carousel, waits for the animations to
 * finish, then attaches input and locks the selection group. Hovering the front card previews it
 * on the character and, for style cards, fills a sub-carousel. Selecting a card deals it to its
 * slot's container at index 0, moves the remaining carousel cards there too, and returns to the
 * summary state. The selectable group tweens between the confirm and choose positions on entry and
 * exit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UICustomisationState_ChooseCarousel : UICustomisationState
{
	[SerializeField]
	private CarouselBrowser m_carouselBrowser;

	[SerializeField]
	private Vector3 m_choosePosition;

	[SerializeField]
	private Vector3 m_confirmPosition;

	[SerializeField]
	private Dialogue m_confirmationPopup;

	private List<Card> m_subCards = new List<Card>();

	/// <summary>
	/// Card currently at the front of the carousel, or null. UpdateCharacter and OnCardChosen read
	/// it, and OnCardChosen resets it to null.
	/// </summary>
	private CustomisationCard m_lastZoomedCard;

	/// <summary>
	/// Handle to the running sub-card coroutine, kept so that a new hover can stop it.
	/// </summary>
	private Coroutine m_displaySubCardCoroutine;

	/// <summary>
	/// Order of the five main customisation types. HairColour is not among them; here it is set
	/// only through style cards.
	/// </summary>
	public static CustomisationCard.CustomisationType[] CUSTOMISATION_ORDER = new CustomisationCard.CustomisationType[5]
	{
		CustomisationCard.CustomisationType.Gender,
		CustomisationCard.CustomisationType.Origin,
		CustomisationCard.CustomisationType.Style,
		CustomisationCard.CustomisationType.Sigil,
		CustomisationCard.CustomisationType.Colour
	};

	protected override void TransitionIn()
	{
		AttachEvents();
		// The group starts at the confirm position and tweens to the choose position over 0.5 s.
		// TransitionOut tweens it back.
		base.UICustomisation.SelectableGroup.transform.localPosition = m_confirmPosition;
		Go.to(base.UICustomisation.SelectableGroup.transform, 0.5f, new GoTweenConfig().localPosition(m_choosePosition).setEaseType(GoEaseType.CubicInOut));
		base.TransitionIn();
	}

	protected override void OnEnter()
	{
		BeginCustomisation();
	}

	protected override void TransitionOut()
	{
		DetatchEvents();
		Go.to(base.UICustomisation.SelectableGroup.transform, 0.5f, new GoTweenConfig().localPosition(m_confirmPosition).setEaseType(GoEaseType.CubicInOut));
		base.TransitionOut();
	}

	private void Back()
	{
		base.UICustomisation.SetActiveState<UICustomisationState_Summary>();
	}

	private void AttachEvents()
	{
		m_carouselBrowser.OnFrontCardSelectedEvent += OnFrontCardSelected;
		m_carouselBrowser.OnFrontCardHoveredEvent += OnFrontCardHovered;
	}

	private void DetatchEvents()
	{
		m_carouselBrowser.OnFrontCardSelectedEvent -= OnFrontCardSelected;
		m_carouselBrowser.OnFrontCardHoveredEvent -= OnFrontCardHovered;
	}

	private void BeginCustomisation()
	{
		m_carouselBrowser.ResetBrowser();
		NextChoice();
	}

	private void NextChoice()
	{
		CustomisationCard.CustomisationType cardType = base.UICustomisation.ActiveSlot.CardType;
		List<Card> cards = base.UICustomisation.GetCards(cardType);
		// Cards are dealt for the active slot's type, which the summary state sets before
		// switching here.
		StartCoroutine(DealCards(base.UICustomisation.ActiveSlot, cards));
	}

	private void FinalChoice()
	{
		UIManager.Instance.TriggerEffect("customisation_zoom");
	}

	private void DisplayConfirmation(AbstractGoTween a_action)
	{
		// Option 0 confirms and completes customisation. Option 1 closes the dialogue, blocks
		// carousel selection and returns to the summary.
		Dialogue confirmationDialog = Dialogue.Show(m_confirmationPopup);
		confirmationDialog.SetOptionAction(0, delegate
		{
			UIManager.Instance.TriggerEffect("customisation_final_confirm");
			confirmationDialog.Close();
			base.UICustomisation.TriggerCustomisationComplete();
		});
		confirmationDialog.SetOptionAction(1, delegate
		{
			confirmationDialog.Close();
			UIManager.Instance.TriggerEffect("customisation_return");
			UIManager.Instance.TriggerEffect("customisation_final_cancel");
			UISelection.BlockSelection(m_carouselBrowser.Container.SelectableGroup);
			Back();
		});
	}

	private IEnumerator DealCards(UICustomisationSlot a_fromSlot, List<Card> cards)
	{
		m_carouselBrowser.ResetBrowser();
		CardBatchDeal.Data batchData = new CardBatchDeal.Data
		{
			Cards = cards,
			ToContainer = m_carouselBrowser.Container
		};
		Card.Deal(batchData);
		// Input is attached only after both the carousel's and the source slot's card animations
		// finish.
		yield return StartCoroutine(m_carouselBrowser.Container.WaitForCardTransitions());
		yield return StartCoroutine(a_fromSlot.Container.WaitForCardTransitions());
		m_carouselBrowser.AttachInput();
		UISelectableGroup group = m_carouselBrowser.Container.SelectableGroup;
		group.TitleContextText = a_fromSlot.PromptText;
		// Cards[0] becomes the default selection, so the type must have at least one card.
		group.DefaultSelectable = m_carouselBrowser.Container.Cards[0].Selectable;
		UISelection.UnlockGroup(group);
		// The group is locked only if it actually became the current group.
		if (UISelection.TrySetGroup(group))
		{
			UISelection.LockGroup(group);
		}
		// The coroutine then runs until both the zoom container and the carousel are empty, plus
		// 0.3 s.
		yield return StartCoroutine(WaitForZoomChoices());
	}

	private IEnumerator WaitForZoomChoices()
	{
		while (UI3D.Instance.CardZoom.Container.Cards.Count > 0 || m_carouselBrowser.Container.Cards.Count > 0)
		{
			yield return null;
		}
		yield return new WaitForSeconds(0.3f);
	}

	private void OnFrontCardHovered(Card a_card, bool a_isOver)
	{
		if (!a_isOver)
		{
			return;
		}
		bool isNewCard = true;
		// Hovering a card with the same id again only refreshes the character. The sub-carousel is
		// rebuilt only for a different card.
		if (m_lastZoomedCard != null && m_lastZoomedCard.CardData.Id == a_card.CardData.Id)
		{
			isNewCard = false;
		}
		m_lastZoomedCard = a_card as CustomisationCard;
		UpdateCharacter();
		if (isNewCard)
		{
			m_carouselBrowser.ClearSubCarousel();
			if (m_subCards != null)
			{
				m_subCards.Clear();
			}
			// An earlier sub-card display is stopped so that two coroutines never fill the
			// sub-carousel at once.
			if (m_displaySubCardCoroutine != null)
			{
				StopCoroutine(m_displaySubCardCoroutine);
			}
			m_displaySubCardCoroutine = StartCoroutine(DisplaySubCards());
		}
	}

	private IEnumerator DisplaySubCards()
	{
		// Sub-cards wait for the carousel animations to finish, and only style cards get them.
		yield return StartCoroutine(m_carouselBrowser.Container.WaitForCardTransitions());
		if (m_lastZoomedCard != null && m_lastZoomedCard.Type == CustomisationCard.CustomisationType.Style)
		{
			m_subCards = base.UICustomisation.GetSubCards(m_lastZoomedCard);
			if (m_subCards != null)
			{
				m_carouselBrowser.SetSubCarousel(m_subCards);
			}
		}
	}

	private void OnFrontCardSelected(Card a_card)
	{
		UIManager.Instance.TriggerEffect("customisation_select");
		m_lastZoomedCard = a_card as CustomisationCard;
		StartCoroutine(OnCardChosen());
	}

	private void GoBack(UISelectable a_selectable)
	{
		UIManager.Instance.TriggerEffect("customisation_back");
		m_lastZoomedCard = null;
		StartCoroutine(OnCardChosen());
	}

	private IEnumerator OnCardChosen()
	{
		if (m_lastZoomedCard != null)
		{
			// Selection is blocked and input detached before any deal, so no second choice starts
			// while cards move.
			UISelection.BlockSelection(m_lastZoomedCard.Selectable);
		}
		UISelection.BlockSelection(m_carouselBrowser.Container.SelectableGroup);
		m_carouselBrowser.DetachInput();
		CardContainer toContainer = base.UICustomisation.GetSlot(m_lastZoomedCard.Type).Container;
		if (m_lastZoomedCard != null)
		{
			Card.Deal(new Card.DealData
			{
				Card = m_lastZoomedCard,
				ToContainer = toContainer,
				Index = 0
			});
		}
		// The list is copied, so later changes to the carousel's own list do not affect the batch.
		// Zero duration and interval move all the cards at once.
		CardBatchDeal.Data batchData = new CardBatchDeal.Data
		{
			Cards = new List<Card>(m_carouselBrowser.Container.Cards),
			ToContainer = toContainer,
			Duration = 0f,
			Interval = 0f
		};
		Card.Deal(batchData);
		m_carouselBrowser.ClearSubCarousel();
		// After a style choice the slot is refreshed, and every other style card takes the chosen
		// card's display colour.
		if (m_lastZoomedCard.Type == CustomisationCard.CustomisationType.Style)
		{
			base.UICustomisation.RefreshFromSlot(CustomisationCard.CustomisationType.Style);
			List<Card> allStyles = base.UICustomisation.GetCards(CustomisationCard.CustomisationType.Style, false);
			foreach (Card card in allStyles)
			{
				CustomisationCard item = card as CustomisationCard;
				if (item != null && item != m_lastZoomedCard)
				{
					item.DisplayColourIndex = m_lastZoomedCard.DisplayColourIndex;
				}
			}
		}
		m_lastZoomedCard = null;
		// One frame passes before the state returns to the summary.
		yield return null;
		Back();
	}

	private void UpdateCharacter()
	{
		// Each type maps to one target value: the enum value for gender and origin, the style
		// index for style, and the customisation index for sigil and colour. Any other type
		// throws. Example: a style card with DisplayColourIndex 2 sets HairColour to 2 and copies
		// 2 to the other carousel cards, then sets Style to its GenderStyleIndex.
		int value = -1;
		switch (m_lastZoomedCard.Type)
		{
		case CustomisationCard.CustomisationType.Gender:
			value = (int)m_lastZoomedCard.Gender;
			break;
		case CustomisationCard.CustomisationType.Origin:
			value = (int)m_lastZoomedCard.Ethnicity;
			break;
		case CustomisationCard.CustomisationType.Style:
			value = m_lastZoomedCard.GenderStyleIndex;
			// A DisplayColourIndex of -1 leaves hair colour and the other cards unchanged.
			if (m_lastZoomedCard.DisplayColourIndex != -1)
			{
				foreach (Card card in m_carouselBrowser.Container.Cards)
				{
					CustomisationCard customisationCard = card as CustomisationCard;
					if (customisationCard != null && customisationCard != m_lastZoomedCard)
					{
						customisationCard.DisplayColourIndex = m_lastZoomedCard.DisplayColourIndex;
					}
				}
				base.UICustomisation.TargetValues.SetValue(CustomisationCard.CustomisationType.HairColour, m_lastZoomedCard.DisplayColourIndex);
			}
			break;
		case CustomisationCard.CustomisationType.Sigil:
		case CustomisationCard.CustomisationType.Colour:
			value = m_lastZoomedCard.CustomisationIndex;
			break;
		default:
			throw new Exception("Unhandled customisation card type: " + m_lastZoomedCard.Type);
		}
		base.UICustomisation.TargetValues.SetValue(m_lastZoomedCard.Type, value);
		base.UICustomisation.UpdateCharacter(false);
	}
}
