/*
 * Static entry points for equipping and unequipping a trial card on the player. Each one first
 * updates the player's trials data. If a target container is given, it then moves the card there
 * and finishes in the move's callback; otherwise it finishes at once. Finishing raises the static
 * OnEquip or OnUnequip event before the caller's own callback.
 */
using System;
using UnityEngine;

public class PlayerTrials
{
	//---------------------------------------------------------------------
	public class EquipData
	{
		public TrialCard Card = null;
		public CardContainer TargetContainer = null;
		public Action<TrialCard> Callback = null;
		public float Duration = 0.5f;
	}

	//---------------------------------------------------------------------
	public delegate void EquipDelegate(TrialCard a_card);
	public static EquipDelegate OnEquip = null;
	public static EquipDelegate OnUnequip = null;

	public static void Equip(EquipData a_equipData)
	{
		// The data changes before any card move starts, so the player's trials data is already
		// updated while the card is still moving.
		Trials.Equip(Player.Instance.TrialsData, a_equipData.Card);

		if(a_equipData.TargetContainer != null)
		{
			Card.DealData data = new Card.DealData();
			data.Card = a_equipData.Card;
			data.ToContainer = a_equipData.TargetContainer;
			data.Duration = a_equipData.Duration;
			data.Callback = delegate(Card c, CardContainer a_cc)
			{
				// The moved card is cast back to TrialCard for the completion handler.
				Equip_Complete(c as TrialCard, a_equipData);
			};
			Card.Deal(data);
		}
		else
		{
			Equip_Complete(a_equipData.Card, a_equipData);
		}
	}

	private static void Equip_Complete(TrialCard a_card, EquipData a_equipData)
	{
		// The global listener runs before the callback given for this call.
		if(OnEquip != null) { OnEquip(a_card); }
		if(a_equipData.Callback != null) { a_equipData.Callback(a_card); }
	}

	public static void Unequip(EquipData a_equipData)
	{
		// As with Equip, the data is updated first and the card move follows.
		Trials.Unequip(Player.Instance.TrialsData, a_equipData.Card);

		if(a_equipData.TargetContainer != null)
		{
			Card.DealData data = new Card.DealData();
			data.Card = a_equipData.Card;
			data.ToContainer = a_equipData.TargetContainer;
			data.Duration = a_equipData.Duration;
			data.Callback = delegate(Card c, CardContainer a_cc)
			{
				Unequip_Complete(c as TrialCard, a_equipData);
			};
			// When the target is a discard container, the card takes the discard path instead of a
			// deal.
			if(DeckManager.Instance.IsDiscardContainer(data.ToContainer))
			{
				Card.Discard(data);
			}
			else
			{
				Card.Deal(data);
			}
		}
		else
		{
			Unequip_Complete(a_equipData.Card, a_equipData);
		}
	}

	private static void Unequip_Complete(TrialCard a_card, EquipData a_equipData)
	{
		if(OnUnequip != null) { OnUnequip(a_card); }
		if(a_equipData.Callback != null) { a_equipData.Callback(a_card); }
	}
}
