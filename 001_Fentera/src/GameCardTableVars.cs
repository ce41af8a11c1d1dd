/*
 * Exposes the current game state, mostly as CardLink or StringLink values: the encounter, the
 * companion, equipped gear, the challenge, player customisation, map cards and the results of
 * running minigames. Each getter reads the global singletons on every access and builds new link
 * objects, so nothing is cached. A missing Player, Encounter, Map or Challenge makes the getter
 * return null, -1 or an empty list. The four result properties instead throw NotSupportedException
 * when their task is not running, so callers should check the matching IsRunning property first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AssetLinks;

public class GameCardTableVars : MonoBehaviour
{
	public CardLink CurrentEncounterCard
	{
		get
		{
			// Only the Encounter singleton is checked. Its Card is wrapped as is.
			return Encounter.Instance == null ? null : new CardLink(Encounter.Instance.Card);
		}
	}

	public CardLink CompanionCard
	{
		get
		{
			return Player.Instance == null ? null : new CardLink(Player.Instance.CompanionCard);
		}
	}

	public CardLink WeaponCard
	{
		get
		{
			// Both the player and the slot's data are checked, so an empty weapon slot gives null
			// rather than a link. The four properties below follow the same pattern for their
			// slots.
			return Player.Instance == null || Player.Instance.InventoryData.Weapon == null ? null : new CardLink(Player.Instance.InventoryData.Weapon.Card);
		}
	}

	public CardLink ShieldCard
	{
		get
		{
			return Player.Instance == null || Player.Instance.InventoryData.Shield == null ? null : new CardLink(Player.Instance.InventoryData.Shield.Card);
		}
	}

	public CardLink ArtifactCard
	{
		get
		{
			return Player.Instance == null || Player.Instance.InventoryData.Artifact == null ? null : new CardLink(Player.Instance.InventoryData.Artifact.Card);
		}
	}

	public CardLink ArmourCard
	{
		get
		{
			return Player.Instance == null || Player.Instance.InventoryData.Armour == null ? null : new CardLink(Player.Instance.InventoryData.Armour.Card);
		}
	}

	public CardLink HelmCard
	{
		get
		{
			return Player.Instance == null || Player.Instance.InventoryData.Helm == null ? null : new CardLink(Player.Instance.InventoryData.Helm.Card);
		}
	}

	public List<CardLink> EquippedCards
	{
		get
		{
			// Gives null rather than an empty list when there is no player. Otherwise each
			// equipped item is cast to Card and linked, in the inventory's order.
			return Player.Instance == null ? null : Player.Instance.InventoryData.EquippedCards.Cast<Card>().Link<Card, CardLink>().ToList();
		}
	}

	public CardLink ChallengeCard
	{
		get
		{
			var challenge = Challenge.Instance;
			if (challenge != null)
			{
				return new CardLink(challenge.Card);
			}
			return null;
		}
	}

	public StringLink CompanionName
	{
		get
		{
			var link = CompanionCard;
			if (link == null)
			{
				return null;
			}

			// The link is resolved back to a card, and the `as` cast gives null for any card that
			// is not a CompanionCard.
			var companionCard = link.Resolve() as CompanionCard;
			if (companionCard == null)
			{
				return null;
			}

			var aiRef = companionCard.PrimaryAIRef;
			if (aiRef == null)
			{
				return null;
			}
			
			// Every missing step in the chain from link to card to AI reference gives null instead
			// of a name.
			return aiRef.Name;
		}
	}
	
	public int CompanionDisabledSteps
	{
		get
		{
			var link = CompanionCard;
			if (link == null)
			{
				return 0;
			}

			var companionCard = link.Resolve() as CompanionCard;
			if (companionCard == null)
			{
				return 0;
			}

			// No player, no companion link, or a card that is not a CompanionCard all read as 0
			// disabled steps.
			return companionCard.DisabledSteps;
		}
	}

	public StringLink PlayerGender
	{
		get
		{
			if (Player.Instance != null)
			{
				// Any gender other than Male, not only Female, maps to the Female string.
				return Player.Instance.Customisation.Gender == global::PlayerGender.Male ? GlobalStrings.Instance.Male : GlobalStrings.Instance.Female;
			}
			return null;	
		}
	}

	public StringLink PlayerOrigin
	{
		get
		{
			if (Player.Instance != null)
			{
				// An ethnicity outside these four cases falls through to the null return below.
				switch (Player.Instance.Customisation.Ethnicity)
				{
					case PlayerEthnicity.African:
						return GlobalStrings.Instance.Origin_AF;
					case PlayerEthnicity.Asian:
						return GlobalStrings.Instance.Origin_AS;
					case PlayerEthnicity.Caucasian:
						return GlobalStrings.Instance.Origin_CA;
					case PlayerEthnicity.Hispanic:
						return GlobalStrings.Instance.Origin_HI;
				}
			}
			return null;	
		}
	}
	
	public StringLink PlayerSigil
	{
		get
		{
			if (Player.Instance != null)
			{
				int sigil = Player.Instance.Customisation.Sigil;
				StringLink[] sigils = GlobalStrings.Instance.Sigils;
				// The index must lie within the sigil table. With three entries, a sigil of 3 or
				// -1 gives null.
				if (sigils != null && sigil >= 0 && sigil < sigils.Length)
				{
					return sigils[sigil];
				}
			}
			return null;	
		}
	}
	
	public int PlayerStyle
	{
		get
		{
			if (Player.Instance != null)
			{
				return Player.Instance.Customisation.Style;
			}

			// -1 tells "no player" apart from a real style index of 0.
			return -1;
		}
	}
	
	public int PlayerColour
	{
		get
		{
			if (Player.Instance != null)
			{
				return Player.Instance.Customisation.Colour;
			}

			return -1;
		}
	}
	
	public List<CardLink> MapEncounterCards
	{
		get
		{
			var cards = new List<CardLink>();
			var map = Map.Instance;
			if (map != null)
			{
				var mapLayout = map.MapLayout;
				if (mapLayout != null)
				{
					foreach (var slot in mapLayout.Slots)
					{
						// The active encounter's slot is skipped, so only the other encounters are
						// listed. Slots whose top card is not an EncounterCard are skipped too.
						// Without a map or layout the result is an empty list, not null.
						if (slot != map.ActiveEncounterSlot)
						{
							var encounterCard = slot.TopCard as EncounterCard;
							if (encounterCard != null)
							{
								cards.Add(new CardLink(encounterCard));
							}
						}
					}
				}
			}
			return cards;
		}
	}

	public CardLink PreviousSlotTopCard
	{
        get
        {
            var map = Map.Instance;
            // The previous slot must hold at least one card before its TopCard is read.
            if (map != null && map.PreviousSlot != null && map.PreviousSlot.Cards.Count > 0)
            {
                return new CardLink(map.PreviousSlot.TopCard);
            }
            return null;
        }
	}

	public bool IsRunningDiceGame
	{
		get
		{
			// Reads the static running-task reference, so this is true only while a dice roll is
			// in progress.
			return DiceRollTask.RunningTask != null;
		}
	}

	public bool IsRunningChanceGame
	{
		get
		{
			return ChanceCardTask.RunningTask != null;
		}
	}

	public bool IsRunningWheelGame
	{
		get
		{
			return WheelSpinTask.RunningTask != null;
		}
	}

	public bool IsRunningPendulumGame
	{
		get
		{
            return PendulumTask.RunningTask != null;
		}
	}

	public ChanceType DiceGameResult
    {
		get
		{
			if (DiceRollTask.RunningTask != null)
			{
				// A roll equal to the target counts as success. For example, Result 4 against
				// Target 4 gives Success, and 3 gives Failure.
				return DiceRollTask.RunningTask.Result < DiceRollTask.RunningTask.Target ? ChanceType.Failure : ChanceType.Success;
			}
			else
            {
				// There is no result to report without a running roll. Callers must check
				// IsRunningDiceGame first.
				throw new System.NotSupportedException();
			}
		}
	}

	public CardLink ChanceGameResult
	{
		get
		{
			if (ChanceCardTask.RunningTask != null)
			{
				return new CardLink(ChanceCardTask.RunningTask.Result);
			}
			else
			{
				throw new System.NotSupportedException();
			}
		}
	}

	public CardLink WheelGameResult
	{
		get
		{
			if (WheelSpinTask.RunningTask != null)
			{
				return new CardLink(WheelSpinTask.RunningTask.Result);
			}
			else
			{
				throw new System.NotSupportedException();
			}
		}
	}

	public ChanceType PendulumGameResult
    {
		get
		{
			if (PendulumTask.RunningTask != null)
            {
				return PendulumTask.RunningTask.Result;
			}
            else
            {
				throw new System.NotSupportedException();
			}
		}
	}
}
