/*
 * Keeps the player's boss-battle equipment in seven fixed slots and moves the battle from combat
 * to the next game state. LoadCards fills the slots from a challenge's saved deck data, fills any
 * gap with the first matching card, and writes the result back. EquipCard changes one slot and
 * normally saves again. InitLevel sets up the encounter and subscribes to its outcome events, and
 * EnterCombat starts the fight. The outcome handlers tear combat down and wait for the exit
 * transition, which chooses token unlock, the challenge map or the end credits.
 */
using Fentera.Data;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BossBattleHelper : MonoBehaviour
{
	public static BossBattleHelper Instance { get { return m_instance; } }

    public List<EquipmentCard> Cards
    {
        get
        {
            // The list is rebuilt from the slots on every read, in the order two-handed,
            // one-handed, dual-wield, shield, armour, helm, artifact, and empty slots are left
            // out. The same list object is returned each time, so a list a caller keeps changes on
            // its next read.
            UpdateCards();
			return m_cards;
        }
    }

	[NonSerialized]
	public EquipmentCard Weapon2H;

	[NonSerialized]
	public EquipmentCard Weapon1H;
	
	[NonSerialized]
	public EquipmentCard WeaponDW;

	[NonSerialized]
	public EquipmentCard Shield;

	[NonSerialized]
	public EquipmentCard Armour;

	[NonSerialized]
	public EquipmentCard Helm;

	[NonSerialized]
	public EquipmentCard Artifact;

    public string MusicConfig { get { return m_musicConfig; } }

	[SerializeField, AssetBundleLink(typeof(EncounterMusicConfig), "shared_music", false)]
	string m_musicConfig;

	static BossBattleHelper m_instance;

	List<EquipmentCard> m_cards = new List<EquipmentCard>();

	enum EndType
	{
		Fail,
		Good,
		Bad
	}

	EndType m_currentRunEndType;

	void Awake()
	{
		m_instance = this;
	}

	void OnDestroy()
	{
		if (m_instance == this)
		{
			m_instance = null;
		}

		// These events are static, so a destroyed helper must unsubscribe or it would still be
		// called.
		GameState_BossBattle_Out.OnComplete -= OnLevelOutTransitionComplete;
		CombatEncounter.OnComplete -= OnCombatComplete;
		CombatEncounter.OnFailed -= OnCombatFailed;
	}

	private void UpdateCards()
	{
	    m_cards.Clear();
		AddCard(m_cards, Weapon2H);
		AddCard(m_cards, Weapon1H);
		AddCard(m_cards, WeaponDW);
		AddCard(m_cards, Shield);
		AddCard(m_cards, Armour);
		AddCard(m_cards, Helm);
		AddCard(m_cards, Artifact);
	}

	/// <summary>
	/// Saved entries are matched to a_allCards by card id, and only the first match counts; a match
	/// that isn't an EquipmentCard is skipped. Slots are not cleared first, and when two saved
	/// cards fit one slot the later one wins.
	/// </summary>
	public void LoadCards(Challenge a_challenge, List<Card> a_allCards)
    {
		// load in the cards the player saved off
		List<CardData> playerCardData = a_challenge.PlayerDeckData.EquipmentCardData;
		for (int i = 0; i < playerCardData.Count; i++)
		{
			CardData playerCard = playerCardData[i];
			for (int j = 0; j <	a_allCards.Count; j++)
			{
				Card card = a_allCards[j];
				if (card.CardData.Id == playerCard.Id)
				{
					EquipmentCard equipmentCard = card as EquipmentCard;
					if (equipmentCard != null)
					{
						// Passes false because SaveCards clears playerCardData, which is the list
						// this loop is walking.
						EquipCard(a_challenge, equipmentCard, false);
					}
					break;
				}
			}
		}

		// set some default cards in case any of the cards were null
		SetFallback(ref Weapon2H, a_allCards, Equipment.EquipmentType.Weapon, Handedness.TwoHanded);
		SetFallback(ref Weapon1H, a_allCards, Equipment.EquipmentType.Weapon, Handedness.OneHanded);
		SetFallback(ref WeaponDW, a_allCards, Equipment.EquipmentType.Weapon, Handedness.DualWielding);
		SetFallback(ref Shield, a_allCards, Equipment.EquipmentType.Shield);
		SetFallback(ref Armour, a_allCards, Equipment.EquipmentType.Armour);
		SetFallback(ref Helm, a_allCards, Equipment.EquipmentType.Helm);
		SetFallback(ref Artifact, a_allCards, Equipment.EquipmentType.Artifact);

		SaveCards(a_challenge);
	}

	void SaveCards(Challenge a_challenge)
	{
		List<CardData> cardData = a_challenge.PlayerDeckData.EquipmentCardData;
		// The old entries are dropped, so the saved list holds one entry per filled slot, in Cards
		// order.
		cardData.Clear();

		List<EquipmentCard> cards = Cards;
		for (int i = 0; i < cards.Count; i++)
		{
			cardData.Add(cards[i].Save());
		}
	}

	/// <summary>
	/// Leaves a filled slot alone. Otherwise it takes the first EquipmentCard of a_type, and when
	/// that card's Equipment is a WeaponRef it also requires a_handedness to match. If nothing
	/// matches, the slot stays null and Cards leaves it out.
	/// </summary>
	void SetFallback(ref EquipmentCard a_equipCard, List<Card> a_allCards, Equipment.EquipmentType a_type, Handedness a_handedness = Handedness.TwoHanded)
	{
		if (a_equipCard != null)
		{
			return;
		}

		for (int i =	0; i <	a_allCards.Count; i++)
		{
			EquipmentCard equipmentCard = a_allCards[i] as EquipmentCard;
			if (equipmentCard != null)
			{
				Equipment.EquipmentType equipType = equipmentCard.EquipmentCategory;
				WeaponRef weaponRef = equipmentCard.Equipment as WeaponRef;
				if (equipType != a_type || (weaponRef != null && a_handedness != weaponRef.Handedness))
				{
					continue;
				}
				a_equipCard = equipmentCard;
				return;
			}
		}
	}

	void AddCard(List<EquipmentCard> a_cards, EquipmentCard a_card)
	{
		if (a_card != null)
		{
			a_cards.Add(a_card);
		}
	}

	public void EnterCombat()
	{
		// Fail is the default outcome: unless SaveEnding runs before the exit transition finishes,
		// the run counts as Fail.
		m_currentRunEndType = EndType.Fail;

		CombatStats.Instance.Init();
		CombatStats.Instance.Attach();
		EquipmentStats.Instance.Attach();

		CombatEncounter.Instance.Begin();

		Game.Instance.SetActiveGameState<GameState_Level_Play>();
	}

	public void InitLevel(Action a_callback)
	{
		CombatEncounterDescriptor.Create();
		CombatEncounterDescriptor.Instance.InstantiateCombatEncounter(a_callback);
		// ExitCombat removes both of these handlers, so only the first outcome of an encounter is
		// handled.
		CombatEncounter.OnComplete += OnCombatComplete;
		CombatEncounter.OnFailed += OnCombatFailed;
	}

	void OnCombatComplete(CombatEncounter a_combatEncounter)
	{
		ExitCombat(a_combatEncounter);
	}

	void OnCombatFailed(CombatEncounter a_combatEncounter)
	{
		BossBattleManager.Instance.CompleteChallenge(Challenge.StatusType.Fail);

		ExitCombat(a_combatEncounter);
	}

	void ExitCombat(CombatEncounter a_combatEncounter)
	{
		EquipmentStats.Instance.Detatch();

		Player.Instance.ClearInventory();

		CombatEncounter.OnComplete -= OnCombatComplete;
		CombatEncounter.OnFailed -= OnCombatFailed;
		GameState_BossBattle_Out.OnComplete += OnLevelOutTransitionComplete;
		Debug.Log("CombatTask->ExitCombat() - Game.Instance.SetActiveGameState<GameState_BossBattle_Out>();");
		Game.Instance.SetActiveGameState<GameState_BossBattle_Out>();
	}

	void OnLevelOutTransitionComplete(PlayerDeathType a_deathType)
	{
		// One-shot: the handler removes itself on its first call.
		GameState_BossBattle_Out.OnComplete -= OnLevelOutTransitionComplete;

		// Any death type other than NotDead leaves the boss path, showing pending token
		// activations first and otherwise the challenge map.
		if (a_deathType != PlayerDeathType.NotDead)
		{
			if (TokenManager.Instance.AnyPendingActivations)
			{
				Game.Instance.SetActiveGameState<GameState_TokenUnlock>();
			}
			else
			{
				Game.Instance.SetActiveGameState<GameState_ChallengeMap>();
			}

			return;
		}

		// Only a Good ending hides the dealer; Bad and Fail reach the credits with the dealer
		// unchanged.
		if (m_currentRunEndType == EndType.Good)
		{
            Dealer.Instance.gameObject.SetActive(false);
        }

		Game.Instance.SetActiveGameState<GameState_EndCredits>();
	}

	/// <summary>
	/// Returns false, and saves nothing, for a category with no case or a weapon of any other
	/// handedness. A Ring returns true and is saved but fills no slot, so it never appears in
	/// Cards.
	/// </summary>
	public bool EquipCard(Challenge a_challenge, EquipmentCard a_equipmentCard, bool a_save = true)
	{
		Equipment.EquipmentType armorType = a_equipmentCard.EquipmentCategory;
		WeaponRef weaponRef = a_equipmentCard.Equipment as WeaponRef;
		switch (armorType)
		{
			case Equipment.EquipmentType.Weapon:
				// replace the weapon card that matches the weapon's handedness
				if (weaponRef.Handedness == Handedness.TwoHanded)
				{
					Weapon2H = a_equipmentCard;
				}
				else if (weaponRef.Handedness == Handedness.OneHanded)
				{
					Weapon1H = a_equipmentCard;
				}
				else if (weaponRef.Handedness == Handedness.DualWielding)
				{
					WeaponDW = a_equipmentCard;
				}
				else
				{
					return false;
				}
				break;

			case Equipment.EquipmentType.Shield:
				Shield = a_equipmentCard;
				break;

			case Equipment.EquipmentType.Armour:
				Armour = a_equipmentCard;
				break;

			case Equipment.EquipmentType.Helm:
				Helm = a_equipmentCard;
				break;

			case Equipment.EquipmentType.Artifact:
				Artifact = a_equipmentCard;
				break;
            case Equipment.EquipmentType.Ring:
                break;
			default:
				return false;
		}

		if (a_save)
		{
			SaveCards(a_challenge);
		}

		return true;
	}

	public void SaveEnding(bool a_goodEnding)
	{
		m_currentRunEndType = a_goodEnding ? EndType.Good : EndType.Bad;

		// Only the good ending writes the profile key; a bad ending just records the end type.
		if (!a_goodEnding)
		{
			return;
		}

		KeyData keyData = ProfileManager.Instance.Profile.KeyData;
		keyData.SetInt("BossBattle_GoodEnding", 1);
	}
}
