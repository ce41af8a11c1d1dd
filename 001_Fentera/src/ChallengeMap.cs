/*
 * Runs the challenge map screen as a scene singleton. It tracks which challenge cards have become
 * available, tells listeners about state changes and the hovered target, and hands control to the
 * deckbuilder, boss loadout or customisation states. UpdateState gathers newly available cards
 * into a StateData and passes it to OnUpdateState subscribers. Hovering sets Target, which raises
 * OnTargetSet, and ActivateTargetChallenge then opens the matching card from the container that
 * ResetChallengeMap filled. The selectable group is disabled while another screen has control and
 * re-enabled when control comes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fentera.Data;
using GameAnalyticsSDK;
using UnityEngine;

public class ChallengeMap : MonoBehaviour
{
	/// <summary>
	/// Snapshot handed to listeners for one update: the tiers the caller passed in, plus only the
	/// cards that became available in that call.
	/// </summary>
	public class StateData
	{
		public ChallengeTier LastHighestAvailableTier;

		public ChallengeTier NextLockedTier;

		public List<ChallengeCard> NewChallengeCards = new List<ChallengeCard>();
	}

	public delegate void UpdateDelegate(ChallengeResultData a_lastChallengeResult, StateData a_stateData);

	public delegate void StateDataDelegate(StateData a_stateData);

	public delegate void StringDelegate(string a_str);

	public delegate void ReturnFromDeckbuilderDelegate();

	[SerializeField]
	private CardContainer m_challengeCardContainer;

	[SerializeField]
	private UISelectableGroup m_selectableGroup;

	[SerializeField]
	private ChallengeMapUnlockSequence m_unlockSequence;

	[SerializeField]
	private AnimatedProp m_prop;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy only while it still refers to this object, so a newer
	/// map's reference is not wiped.
	/// </summary>
	private static ChallengeMap m_instance;

	/// <summary>
	/// Cards already reported as available. The list persists between UpdateState calls until
	/// ResetChallengeMap clears it, which keeps NewChallengeCards to the cards added since the
	/// previous call.
	/// </summary>
	private List<ChallengeCard> m_availableChallengeCards = new List<ChallengeCard>();

	/// <summary>
	/// Id of the hovered challenge card, or null when nothing is hovered.
	/// </summary>
	private string m_targetId;

	public UpdateDelegate OnUpdateState;

	public StringDelegate OnTargetSet;

	public ReturnFromDeckbuilderDelegate OnReturnFromDeckbuilder;

	public static ChallengeMap Instance
	{
		get
		{
			return m_instance;
		}
	}

	public CardContainer ChallengeCardContainer
	{
		get
		{
			return m_challengeCardContainer;
		}
	}

	public UISelectableGroup SelectableGroup
	{
		get
		{
			return m_selectableGroup;
		}
	}

	public ChallengeMapUnlockSequence UnlockSequence
	{
		get
		{
			return m_unlockSequence;
		}
	}

	public ChallengeMapLocations Locations
	{
		get
		{
			// Looked up with GetComponent on each access, not cached.
			return GetComponent<ChallengeMapLocations>();
		}
	}

	public ChallengeCard Target
	{
		// Only the card id is kept, and listeners are notified on every assignment, including null
		// or an unchanged card.
		set
		{
			if (value != null)
			{
				m_targetId = value.CardData.Id;
			}
			else
			{
				m_targetId = null;
			}
			if (OnTargetSet != null)
			{
				OnTargetSet(m_targetId);
			}
		}
	}

	private void Awake()
	{
		m_instance = this;
		// The group starts disabled; in this class only OnDeckbuilderClosed and
		// HandleOnCustomisationComplete enable it.
		SelectableGroup.enabled = false;
	}

	private void Start()
	{
		UnlockSequence.OnComplete_Map += OnComplete;
	}

	private void OnDestroy()
	{
		if (m_instance == this)
		{
			m_instance = null;
		}
		// Drops the customisation handler in case the map is destroyed before customisation
		// completes; removing a handler that is not attached changes nothing.
		GameState_Customisation_Out.OnComplete = (GameState_Customisation_Out.OnCompleteDelegate)Delegate.Remove(GameState_Customisation_Out.OnComplete, new GameState_Customisation_Out.OnCompleteDelegate(HandleOnCustomisationComplete));
	}

	/// <summary>
	/// Requirements are checked against a_challengeData, and a null result from CheckRequirements
	/// means the card is unlocked. Example: right after a reset, if three prefabs pass, all three
	/// are added and reported; if a later call finds one more passing, only that one appears in
	/// NewChallengeCards.
	/// </summary>
	public StateData UpdateState(List<ChallengeData> a_challengeData, ChallengeResultData a_lastChallengeResult, ChallengeTier a_lastAvailableTier, ChallengeTier a_nextLockedTier)
	{
		StateData stateData = new StateData();

		ChallengeTier[] challengeTiers = ChallengeManager.Instance.ChallengeSet.ChallengeTiers;

		foreach (ChallengeTier item in challengeTiers)
		{
			foreach (ChallengeCard challengeCardPrefab in item.ChallengeCardPrefabs)
			{
				if (!m_availableChallengeCards.ContainsRef(challengeCardPrefab) && Challenge.CheckRequirements(challengeCardPrefab.ChallengePrefab, a_challengeData) == null)
				{
					m_availableChallengeCards.Add(challengeCardPrefab);
					stateData.NewChallengeCards.Add(challengeCardPrefab);
				}
			}
		}

		// The tiers are stored as given; this method does not compute them.
		stateData.LastHighestAvailableTier = a_lastAvailableTier;
		stateData.NextLockedTier = a_nextLockedTier;

		// Listeners run synchronously, before the state is returned to the caller.
		if (OnUpdateState != null)
		{
			OnUpdateState(a_lastChallengeResult, stateData);
		}
		return stateData;
	}

	public void ResetChallengeMap()
	{
		// Clearing the available list means the next UpdateState reports every unlocked card as
		// new again.
		m_availableChallengeCards.Clear();
		m_challengeCardContainer.Clear();
		m_challengeCardContainer.Show();
		IEnumerable<ChallengeCard> challengeCardPrefabs = ChallengeManager.Instance.ChallengeCardPrefabs;
		foreach (ChallengeCard item in challengeCardPrefabs)
		{
			// One card per prefab is created in the container. OpenDeckbuilder looks cards up
			// there by id, so this must have run first.
			Card.Create(item, m_challengeCardContainer);
		}
	}

	public void Cleanup()
	{
		m_challengeCardContainer.Hide();
	}

	public void ActivateTargetChallenge()
	{
		// Uses whichever card was last hovered; with no target, OpenDeckbuilder returns without
		// doing anything.
		Debug.Log("[CHALLENGEMAP] Activate Challenge " + m_targetId);
		OpenDeckbuilder(m_targetId);
	}

	private void OpenDeckbuilder(string a_challengeCardId)
	{
		if (string.IsNullOrEmpty(a_challengeCardId))
		{
			return;
		}
		// First throws InvalidOperationException when no card in the container has this id.
		ChallengeCard challengeCard = m_challengeCardContainer.Cards.First((Card c) => c.CardData.Id == a_challengeCardId) as ChallengeCard;
		// Boss battle challenges go to the boss loadout screen instead of the deckbuilder, with
		// their own voice trigger.
		if (challengeCard.ChallengePrefab.KallasBossBattle)
		{
			Voice.Instance.PostTrigger(Voice.Trigger.TheWorldLoadout);
			UISelection.UnlockGroup(m_selectableGroup);
			UISelection.BlockSelection(m_selectableGroup);
			challengeCard.CreateChallenge();
			SelectableGroup.enabled = false;
			UIBossLoadout.Instance.Open(OnBossLoadoutClosed);
		}
		else
		{
			OpenDeckbuilder(challengeCard);
		}
	}

	public void OpenDeckbuilder(ChallengeCard a_card)
	{
		UISelection.UnlockGroup(m_selectableGroup);
		UISelection.BlockSelection(m_selectableGroup);
		a_card.CreateChallenge();
		SelectableGroup.enabled = false;
		DeckBuilder.Instance.Open(OnDeckbuilderClosed);
		Voice.Instance.PostTrigger(Voice.Trigger.ChallengeSelect);
	}

	private void OnBossLoadoutClosed(bool a_startGame)
	{
		// The shared return path runs first, re-enabling the group and notifying listeners, even
		// when the game is about to start.
		OnDeckbuilderClosed();
		if (a_startGame)
		{
			Voice.Instance.PostTrigger(Voice.Trigger.TheWorldConfirm);
			UIManager.Instance.TriggerEffect("deckbuilder_startgame");
			UIManager.Instance.TriggerEffect("start_challenge_world");
			// Selection is locked and the group disabled again because the game state is leaving
			// the map.
			UISelection.UnlockGroup(m_selectableGroup);
			UISelection.BlockSelection(m_selectableGroup);
			SelectableGroup.enabled = false;
			// The attempt counter is incremented and saved to the profile before the boss battle
			// state is entered.
			Challenge.Instance.Data.TimesAttempted++;
			Challenge.SaveToProfile(Challenge.Instance);
			ProfileManager.Instance.SaveAsync();
			Analytics.PostChallengeStart();
			Game.Instance.SetActiveGameState<GameState_BossBattle_In>();
			MusicManager.Instance.Replace(null);
		}
	}

	private void OnDeckbuilderClosed()
	{
		SelectableGroup.enabled = true;
		if (OnReturnFromDeckbuilder != null)
		{
			OnReturnFromDeckbuilder();
		}
	}

	public void LoadCustomisation()
	{
		UISelection.UnlockGroup(m_selectableGroup);
		UISelection.BlockSelection(m_selectableGroup);
		SelectableGroup.enabled = false;
		PrepareCustomisation();
		// Subscribed before the state change so the completion callback cannot be missed.
		// HandleOnCustomisationComplete unsubscribes itself, so each call produces one callback.
		GameState_Customisation_Out.OnComplete = (GameState_Customisation_Out.OnCompleteDelegate)Delegate.Combine(GameState_Customisation_Out.OnComplete, new GameState_Customisation_Out.OnCompleteDelegate(HandleOnCustomisationComplete));
		Game.Instance.SetActiveGameState<GameState_Customisation_In>();
	}

	private void HandleOnCustomisationComplete()
	{
		SelectableGroup.enabled = true;
		GameState_Customisation_Out.OnComplete = (GameState_Customisation_Out.OnCompleteDelegate)Delegate.Remove(GameState_Customisation_Out.OnComplete, new GameState_Customisation_Out.OnCompleteDelegate(HandleOnCustomisationComplete));
		Game.Instance.SetActiveGameState<GameState_ChallengeMap>();
	}

	private void PrepareCustomisation()
	{
		// Every customisation option is enabled when customisation is opened from the map.
		GameState_Customisation_In.Settings = new UICustomisation.CustomisationSettings
		{
			Gender = true,
			Origin = true,
			Style = true,
			Sigil = true,
			Colour = true
		};
		GameState_Customisation_In.Origin = GameState_Customisation_In.CustomisationOrigin.ChallengeMap;
		GameState_Customisation_In.Target = FindCustomisationTransform();
	}

	/// <summary>
	/// Called by the unlock sequence. It compares the tier recorded in the state with the current
	/// highest tier from the profile, and plays the unlock voice and the new tier's map effect only
	/// when they differ.
	/// </summary>
	private void OnComplete(StateData a_stateData)
	{
		ChallengeTier highestAvailableTier = ChallengeManager.Instance.ChallengeSet.GetHighestAvailableTier(ProfileManager.Instance.Profile.ChallengeData);
		if (a_stateData.LastHighestAvailableTier != highestAvailableTier)
		{
			Voice.Instance.PostTrigger(Voice.Trigger.ChallengeTierUnlock);
			m_prop.TriggerEffect(highestAvailableTier.ChallengeMapUnlockEffect);
		}
	}

	private Transform FindCustomisationTransform()
	{
		ChallengeMapLocations component = GetComponent<ChallengeMapLocations>();
		for (int i = 0; i < component.AllLocations.Count; i++)
		{
			ChallengeMapLocation challengeMapLocation = component.AllLocations[i];
			// Prefers the first unlocked location that has never been completed. If none qualifies
			// the first location is used, so the location list must not be empty, because indexing
			// an empty list throws.
			if (challengeMapLocation.IsUnlocked && ChallengeManager.Instance.GetTimesCompleted(challengeMapLocation.CardPrefab) == 0)
			{
				return challengeMapLocation.transform;
			}
		}
		return component.AllLocations[0].transform;
	}

	public void HidePins()
	{
		SetPinVisibility(false);
	}

	public void ShowPins()
	{
		SetPinVisibility(true);
	}

	private void SetPinVisibility(bool a_visible)
	{
		ChallengeMapLocations component = GetComponent<ChallengeMapLocations>();
		// Without a ChallengeMapLocations component on this object the call does nothing.
		if (!(component != null))
		{
			return;
		}
		for (int i = 0; i < component.AllLocations.Count; i++)
		{
			ChallengeMapLocation challengeMapLocation = component.AllLocations[i];
			// Only each prop's model object is toggled; the props themselves stay active.
			challengeMapLocation.AnimatedProp.Model.gameObject.SetActive(a_visible);
		}
	}
}
