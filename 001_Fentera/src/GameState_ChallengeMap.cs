/*
 * Shows the challenge map on entry. Startup starts the music and the map camera, and when the
 * profile holds a last challenge result it first displays a copy of the challenge data with that
 * completion undone. It then computes the map state from the real data so the unlock sequence can
 * play from the old state to the new one. Once the map menu has replaced the unlock menu and
 * transitions end, the sequence runs or is skipped, the stored result is cleared and selection is
 * set up. Exit pops the menu, unhooks the deckbuilder return handler and removes the camera.
 */
using Fentera.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameState_ChallengeMap : GameState
{
	[SerializeField] private Menu m_challengeMapMenu;
	[SerializeField] private Menu m_unlockMenu;
	[SerializeField] private UIChallengeMapMenu m_challengeMapMenuUI;
    [SerializeField] private UIChallengeNav m_challengeNav;
	[SerializeField] private SoundSet m_music;

	protected override void OnEnter()
	{
		m_challengeMapMenuUI.Init();
		StartCoroutine(Startup());
	}

	protected override void OnExit()
	{
		MenuManager.Instance.Pop(MenuManager.StackPriority.Primary);
		ChallengeMap challengeMap = ChallengeMap.Instance;
		// Pairs with the subscription in Startup, so each entry leaves only one handler attached.
		challengeMap.OnReturnFromDeckbuilder -= SelectChallengeMenu;
		challengeMap.SelectableGroup.enabled = false;

		CardCamera.Instance.Remove(CardCamera.Instance.ChallengeMapCamera, 0.0f);
	}

	private IEnumerator Startup()
	{
		DeckBuilder.Instance.gameObject.SetActive(true);

		MusicManager.Instance.Replace(m_music);

		ChallengeMap challengeMap = ChallengeMap.Instance;

		UISelection.BlockSelection(challengeMap.SelectableGroup);
		challengeMap.OnReturnFromDeckbuilder += SelectChallengeMenu;
		challengeMap.ResetChallengeMap();

		m_challengeMapMenuUI.DisplayCurrentSection();

		ProfileData profile = ProfileManager.Instance.Profile;
		ChallengeSet challengeSet = ChallengeManager.Instance.ChallengeSet;
		List<ChallengeData> challengeData = new List<ChallengeData>();

		// Copies keep the profile unchanged. The count is reset only when it is exactly 1 and the
		// id matches, so a first completion looks undone, while a count of 3 stays 3. With no
		// result, the profile's own list is used.
		if (profile.LastChallengeResult != null)
		{
			//Clone ChallengeData
			for (int i = 0; i < profile.ChallengeData.Count; ++i)
			{
				ChallengeData data = new ChallengeData(profile.ChallengeData[i]);
				if (data.TimesCompleted == 1 && data.Id == profile.LastChallengeResult.ChallengeId)
				{
					data.TimesCompleted = 0;
				}
				challengeData.Add(data);
			}
		}
		else
		{
			challengeData = profile.ChallengeData;
		}

		// These tiers come from the adjusted data and are kept for the comparison after the real
		// update.
		ChallengeTier lastHighestAvailableTier = challengeSet.GetHighestAvailableTier(challengeData);
		ChallengeTier lastNextLockedTier = challengeSet.GetNextLockedTier(challengeData);
		challengeMap.UpdateState(challengeData, null, lastHighestAvailableTier, lastNextLockedTier);

		CardCamera cardCamera = CardCamera.Instance;
		cardCamera.Add(cardCamera.ChallengeMapCamera);

		MenuManager menuManager = MenuManager.Instance;
		while (!menuManager.Push(m_unlockMenu))
		{
			yield return null;
		}

		yield return StartCoroutine(cardCamera.WaitForBlend());

		if (!Dealer.Instance.gameObject.activeSelf)
		{
			Dealer.Instance.gameObject.SetActive(true);
			Dealer.Instance.PlayAnimation(Dealer.Animation.Idle);
		}

		Voice.Instance.PostTrigger(Voice.Trigger.ChallengeMap);

		ChallengeMap.StateData unlockState = null;
		if (profile.LastChallengeResult != null)
		{
			//Pretend we have updated the challenge data so we can do challenge unlock sequence
			ChallengeTier lastUnlockNextLockedTier = challengeSet.GetNextLockedTier(profile.ChallengeData);
			unlockState = challengeMap.UpdateState(profile.ChallengeData, profile.LastChallengeResult, lastHighestAvailableTier, lastUnlockNextLockedTier);

			//Another work around to properly enter flourish state (neccessary thanks to fake data above)
			if (unlockState.NextLockedTier == lastNextLockedTier)
			{
				unlockState.NextLockedTier = null;
			}

			//Let challenge map set up artwork and zone hints
			challengeMap.UnlockSequence.Prepare(profile.LastChallengeResult, unlockState);
		}

		// The unlock menu is replaced by the map menu, and the unlock sequence waits until every
		// menu transition has ended.
		while (!menuManager.PopAndPush(m_challengeMapMenu))
		{
			yield return null;
		}
		
		while (MenuManager.Instance.IsTransitioning)
		{
			yield return null;
		}

		if (unlockState != null)
		{
			challengeMap.UnlockSequence.StartSequence(OnUnlockSequenceComplete);
		}
		else
		{
			OnUnlockSequenceComplete();
		}
	}

	private void OnUnlockSequenceComplete()
	{
		// Cleared so that the next entry shows no unlock and uses the profile data directly.
		ProfileManager.Instance.Profile.LastChallengeResult = null;
		
		SelectChallengeMenu();
	}

	private void SelectChallengeMenu()
	{
		ChallengeMap challengeMap = ChallengeMap.Instance;

		// Also runs when returning from the deckbuilder through the handler subscribed in Startup.
		m_challengeMapMenuUI.SelectableGroup.enabled = true;
		m_challengeMapMenuUI.UpdateValidSelection();
		UISelection.UnlockGroup(m_challengeMapMenuUI.SelectableGroup);
		UISelection.TryClearGroup(m_challengeMapMenuUI.SelectableGroup);

		UISelection.TrySetGroup(m_challengeNav.SelectableGroup);
		UISelection.LockGroup(m_challengeMapMenuUI.SelectableGroup, m_challengeMapMenuUI.SelectableGroup);

		m_challengeMapMenuUI.HighlightCurrentSection();

	}
}
