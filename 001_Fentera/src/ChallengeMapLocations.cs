/*
 * Gathers the ChallengeMapLocation children of this object, adds their selectables to one group,
 * and routes map and unlock-sequence events to the matching location by challenge card id. Awake
 * builds the list and the selection wiring. Start subscribes to ChallengeMap, whose instance is
 * set in its own Awake. State updates re-initialise every location and target changes update every
 * highlight, while token, unlock and completion events affect only the location found for the
 * given id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChallengeMapLocations : MonoBehaviour
{
	[SerializeField]
	private UISelectableGroup m_locationsSelectableGroup;

	private ChallengeMap m_challengeMap;

	private List<ChallengeMapLocation> m_allLocations = new List<ChallengeMapLocation>();

	public List<ChallengeMapLocation> AllLocations
	{
		get
		{
			return m_allLocations;
		}
	}

	private void Awake()
	{
		// Replaces the list from the field initialiser, so AllLocations is filled only after
		// Awake.
		m_allLocations = ObjectUtils.GetChildren<ChallengeMapLocation>(base.transform).ToList();
		foreach (ChallengeMapLocation mAllLocation in m_allLocations)
		{
			m_locationsSelectableGroup.Add(mAllLocation.Selectable);
			mAllLocation.OnSelectedEvent = (ChallengeMapLocation.LocationDelegate)Delegate.Combine(mAllLocation.OnSelectedEvent, new ChallengeMapLocation.LocationDelegate(OnLocationSelected));
		}
	}

	private void Start()
	{
		m_challengeMap = ChallengeMap.Instance;
		m_challengeMap.OnUpdateState += OnChallengeMapUpdateState;
		m_challengeMap.OnTargetSet += OnChallengeMapTargetSet;
		m_challengeMap.UnlockSequence.OnPrepareTokenState += OnPrepareTokenState;
		m_challengeMap.UnlockSequence.OnPrepareUnlocks += OnPrepareUnlocks;
		m_challengeMap.UnlockSequence.OnComplete_Location += OnChallengeCompleted;
		m_challengeMap.UnlockSequence.OnUnlock_Location += OnUnlockChallenge;
	}

	private void OnChallengeMapUpdateState(Fentera.Data.ChallengeResultData a_lastChallengeResult, ChallengeMap.StateData a_stateData)
	{
		for (int i = 0; i < AllLocations.Count; i++)
		{
			AllLocations[i].Init();
		}
	}

	private void OnLocationSelected(ChallengeMapLocation a_location)
	{
		// The selected location is ignored; the map activates its current target, which hovering
		// set.
		m_challengeMap.ActivateTargetChallenge();
	}

	private void OnChallengeMapTargetSet(string a_targetId)
	{
		for (int i = 0; i < m_allLocations.Count; i++)
		{
			ChallengeMapLocation mapLocation = m_allLocations[i];
			// Every location is updated, so only those whose card id equals the target id stay
			// highlighted.
			mapLocation.UpdateTarget(mapLocation.CardPrefab.CardData.Id == a_targetId);
		}
	}

	private ChallengeMapLocation GetLocation(string a_challengeId)
	{
		// Returns the first location whose card id matches, or null; every caller skips null.
		return m_allLocations.FirstOrDefault((ChallengeMapLocation l) => l.CardPrefab.CardData.Id == a_challengeId);
	}

	private void OnPrepareTokenState(Fentera.Data.ChallengeResultData a_lastChallengeResult)
	{
		ChallengeMapLocation location = GetLocation(a_lastChallengeResult.ChallengeId);
		if (location != null)
		{
			location.PrepareTokenState(a_lastChallengeResult.GoldTokenId);
		}
	}

	private void OnPrepareUnlocks(ChallengeMap.StateData a_stateData)
	{
		List<ChallengeCard> newChallengeCards = a_stateData.NewChallengeCards;
		for (int i = 0; i < newChallengeCards.Count; i++)
		{
			ChallengeCard challengeCard = newChallengeCards[i];
			ChallengeMapLocation location = GetLocation(challengeCard.CardData.Id);
			if (location != null)
			{
				location.PrepareUnlock();
			}
		}
	}

	private void OnChallengeCompleted(Fentera.Data.ChallengeResultData a_lastChallengeResult)
	{
		ChallengeMapLocation location = GetLocation(a_lastChallengeResult.ChallengeId);
		if (location != null)
		{
			location.OnComplete();
		}
	}

	/// <summary>
	/// Returns the unlocked location to the unlock sequence, or null when no location has this card
	/// id.
	/// </summary>
	private ChallengeMapLocation OnUnlockChallenge(ChallengeCard a_card)
	{
		ChallengeMapLocation location = GetLocation(a_card.CardData.Id);
		if (location != null)
		{
			location.Unlock();
			return location;
		}
		return null;
	}
}
