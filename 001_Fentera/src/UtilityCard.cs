/*
 * A utility card whose equipped state is read from the player's utilities data and changed through
 * PlayerUtilities. Activation shows a centred zoom of the card, first pushing the activation menu
 * if that menu is not already current. Confirming equips the card and then ends activation; if the
 * confirmed card is not a UtilityCard, activation ends directly. The menu is popped only when this
 * card pushed it. Releasing an equipped card to any container other than the inventory unequips it
 * instead of using the base release.
 */
using System;
using System.Collections.Generic;
using Fentera;
using Fentera.Data;
using UnityEngine;

public class UtilityCard : Card, IMetaModifierOwner, IModifierOwner
{
	public enum StingType
	{
		Neutral,
		Positive,
		Negative
	}

	[SerializeField]
	private CardData m_cardData;

	[SerializeField]
	private List<MetaModifier> m_metaModifiers = new List<MetaModifier>();

	[SerializeField]
	private ModifierRef m_modifier;

	[SerializeField]
	private StingType m_sting;

	[SerializeField]
	private bool m_fullColour;

	private bool m_isActivationMenuOwner;

	public override CardType CardType => CardType.Utility;

	public bool IsEquipped => Utilities.Contains(Player.Instance.UtilitiesData, this);

	public List<MetaModifier> MetaModifiers => m_metaModifiers;

	public ModifierRef Modifier
	{
		get
		{
			return m_modifier;
		}
		set
		{
			m_modifier = value;
		}
	}

	public bool FullColour => m_fullColour;

	public override IStringLibraryReader CardTypeString => GlobalStrings.Instance.Special;

	protected override string Sting
	{
		get
		{
			string sting = base.Sting;
			if (!string.IsNullOrEmpty(sting))
			{
				return sting;
			}
			// Used only when the base sting is empty. For example, a Positive sting gives
			// "sting_utility_positive".
			return "sting_utility_" + m_sting.ToString().ToLower();
		}
	}

	public override CardData CardData
	{
		get
		{
			return m_cardData;
		}
		protected set
		{
			m_cardData = value;
		}
	}

	public override void ReleaseFromPlayer(CardContainer a_targetContainer, Action<Card> a_callback)
	{
		if (IsEquipped && a_targetContainer != DeckManager.Instance.InventoryContainer)
		{
			// On this path the target container is not used; the callback receives the card that
			// Unequip reports.
			PlayerUtilities.Unequip(this, null, delegate(Card c, CardContainer cc)
			{
				a_callback(c);
			});
		}
		else
		{
			base.ReleaseFromPlayer(a_targetContainer, a_callback);
		}
	}

	public override void LoadoutActivate()
	{
		// Loadout activation equips the card directly, with no zoom or menu, and marks it as seen.
		PlayerUtilities.Equip(this, null);
		Player.Instance.SeeCard(this);
	}

	protected override void OnActivate(Action<Card> a_callback)
	{
		MenuManager instance = MenuManager.Instance;
		// The card owns the menu only if it had to push it; that flag later decides the pop in
		// OnActivateHandled.
		m_isActivationMenuOwner = instance.CurrentMenu(instance.ActivationMenu.Priority) != instance.ActivationMenu;
		if (m_isActivationMenuOwner)
		{
			instance.Push(instance.ActivationMenu);
		}
		CardZoom.ZoomData a_zoomData = new CardZoom.ZoomData
		{
			Card = this,
			EventType = typeof(CardEventAddCardToEncounter),
			ConfirmAction = delegate(Card c)
			{
				// The as cast yields null for a non-utility card, which OnConfirmActivate handles
				// by skipping the equip.
				OnConfirmActivate(c as UtilityCard, a_callback);
			},
			ConfirmText = UIStrings.Instance.Continue,
			InfoPanel = UI2D.Instance.NewCardInfoPanel,
			Position = CardZoom.PositionType.Centre,
			Sting = Sting
		};
		UI3D.Instance.CardZoom.Zoom(a_zoomData);
	}

	private void OnConfirmActivate(UtilityCard a_card, Action<Card> a_callback)
	{
		if (a_card != null)
		{
			// Selection on the card is blocked before equipping begins, and activation only ends
			// in Equip's callback.
			UISelection.BlockSelection(a_card.Selectable);
			PlayerUtilities.Equip(a_card, delegate
			{
				OnActivateHandled(a_callback);
			});
		}
		else
		{
			OnActivateHandled(a_callback);
		}
	}

	private void OnActivateHandled(Action<Card> a_callback)
	{
		if (m_isActivationMenuOwner)
		{
			// The flag is cleared before popping, so a later activation decides ownership afresh.
			m_isActivationMenuOwner = false;
			MenuManager.Instance.Pop(MenuManager.StackPriority.Primary);
		}
		EndActivate(a_callback);
	}
}
