/*
 * Builds and drives the row of challenge tabs on the challenge map, one tab per challenge card,
 * grouped by tier. Start subscribes to the map's target and state events and to each step of its
 * unlock sequence. The first state update creates the tabs. Every later state update refreshes
 * their lock state and picks which tab the selectable group selects by default. Target changes
 * highlight the matching tab and show either its details or its lock reason in one of two
 * displays, while the unlock-sequence callbacks find tabs by card id and forward to their
 * animation steps.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Fentera.Data;
using UnityEngine;

public class UIChallengeNav : MonoBehaviour
{
	[SerializeField] private UIChallengeNavTab m_tabPrefab;
	[SerializeField] private UIGrid m_tabGrid;
	[SerializeField] private UISelectableGroup m_selectableGroup;

	[SerializeField] private UIChallengeNavDisplay m_defaultDisplay;
	[SerializeField] private UIChallengeNavDisplay m_lockedDisplay;

	/// <summary>
	/// Added to the show delay of each successive tab in CreateTabs, so tabs appear one after
	/// another; with 0.1 the third tab created waits 0.2 seconds.
	/// </summary>
	[SerializeField] private float m_tweenInterval = 0.1f;

	private ChallengeMap m_challengeMap;

	/// <summary>
	/// One entry per tier that has at least one card, in tier order, each holding that tier's tabs
	/// in card order. It is empty until the first state update and is emptied again by ClearTabs.
	/// </summary>
	private List<TabGroup> m_tabGroups = new List<TabGroup>();

	/// <summary>
	/// Keyed by the current challenge set's name, holding the last non-empty target card id.
	/// ClearTabs does not touch it, so a rebuilt row can reselect the same card.
	/// </summary>
	private Dictionary<string, string> m_sessionSelectionHistory = new Dictionary<string, string>();

	public UIChallengeNavDisplay DefaultDisplay {get {return m_defaultDisplay;}}
	public UISelectableGroup SelectableGroup {get {return m_selectableGroup;}}

    /// <summary>
    /// Yields challenge tabs in group then card order, the same order as the d-pad chain built in
    /// CreateTabs; tabs added through AddCustomTab are not included.
    /// </summary>
    private IEnumerable<UIChallengeNavTab> ChallengeTabs
    {
        get
        {
            for(int group_i = 0; group_i < m_tabGroups.Count; ++group_i)
            {
                TabGroup group = m_tabGroups[group_i];

                for(int tab_i = 0; tab_i < group.Tabs.Count; ++tab_i)
                {
                    yield return group.Tabs[tab_i];
                }
            }
        }
    }

    /// <summary>
    /// Lets the state update and SetDisplay treat both displays alike.
    /// </summary>
    private IEnumerable<UIChallengeNavDisplay> Displays 
    {
        get 
        {
            yield return m_defaultDisplay;
            yield return m_lockedDisplay;
        }
    }

	/// <summary>
	/// These handlers are the only route into tab creation and animation; no tabs exist until
	/// OnChallengeMapUpdateState first runs.
	/// </summary>
	private void Start()
	{
		m_challengeMap = ChallengeMap.Instance;
		m_challengeMap.OnTargetSet += OnChallengeMapTargetSet;
		m_challengeMap.OnUpdateState += OnChallengeMapUpdateState;

		m_challengeMap.UnlockSequence.OnPrepareTokenState += OnPrepareTokenState;
		m_challengeMap.UnlockSequence.OnPrepareUnlocks += OnPrepareUnlocks;
		m_challengeMap.UnlockSequence.OnPrepareNextLocked += OnPrepareNextLocked;

		m_challengeMap.UnlockSequence.OnComplete_NavStart += OnCompleteStart;
		m_challengeMap.UnlockSequence.OnUnlockToken += OnUnlockToken;
		m_challengeMap.UnlockSequence.OnComplete_NavEnd += OnCompleteEnd;

		m_challengeMap.UnlockSequence.OnUnlock_Nav += OnUnlock;
		m_challengeMap.UnlockSequence.OnRevealNextLocked += OnRevealNextLocked;
	}

	/// <summary>
	/// Only the challenge tabs held in m_tabGroups are destroyed; custom tabs parented to the grid
	/// are left in place. The empty group list makes the next state update rebuild the tabs.
	/// </summary>
	public void ClearTabs()
	{
		SelectableGroup.Clear(false);

		if (m_tabGroups != null)
		{
			for (int i = 0; i < m_tabGroups.Count; i++)
			{
				TabGroup tabGroup = m_tabGroups[i];
				for (int j = 0; j < tabGroup.Tabs.Count; j++)
				{
					UIChallengeNavTab tab = tabGroup.Tabs[j];
					ObjectUtils.Destroy(tab.gameObject);
				}
			}
		}
		
		m_tabGroups.Clear();
		m_tabGrid.Reposition();
	}

	/// <summary>
	/// Creates one tab per card for every tier that has cards and chains them for left/right
	/// navigation into a loop.
	/// </summary>
	private void CreateTabs()
	{
		float transitionDelay = 0.0f;
		UIChallengeNavTab prevTab = null;
		ChallengeTier[] tiers = ChallengeManager.Instance.ChallengeSet.ChallengeTiers;
		for (int i = 0; i < tiers.Length; ++i)
		{
			ChallengeTier tier = tiers[i];

			//If there are no cards in the tier then do not show it
			if (tier.ChallengeCardPrefabCount <= 0) continue;

			TabGroup tabGroup = new TabGroup(tier);

			for (int j = 0; j < tier.ChallengeCardPrefabCount; ++j)
			{
				ChallengeCard cardPrefab = tier.ChallengeCardPrefabs.ElementAt(j);
				UIChallengeNavTab tab = ObjectUtils.Instantiate(m_tabPrefab, m_tabGrid.transform, true) as UIChallengeNavTab;
				tab.Set(cardPrefab);
				// The delay keeps running across tiers rather than restarting per tier, so the
				// k-th tab overall gets k times m_tweenInterval.
				tab.SetTransitionDelay(transitionDelay);
				transitionDelay += m_tweenInterval;
				// UINavTab raises this only when the tab is not locked.
				tab.OnSelectEvent = OnTabSelected;

				//A lot of work to make the tabs selectable by left/right d-pad navigation
				m_selectableGroup.Add(tab.Selectable);
				// Links are made across tier boundaries too, so all tiers form one continuous
				// chain.
				if (prevTab != null)
				{
					tab.Selectable.selectOnLeft = prevTab.Selectable;
					prevTab.Selectable.selectOnRight = tab.Selectable;
				}
				prevTab = tab;

				tabGroup.Tabs.Add(tab);
			}

			m_tabGroups.Add(tabGroup);
		}
		
		//Hook up the left/right selection for end cards
		if(m_tabGroups.Count > 0)
		{
			TabGroup firstTabGroup = m_tabGroups[0];
			UIChallengeNavTab firstNavTab = firstTabGroup.Tabs[0];
			
			TabGroup lastTabGroup = m_tabGroups[m_tabGroups.Count - 1];
			UIChallengeNavTab lastNavTab = lastTabGroup.Tabs[lastTabGroup.Tabs.Count - 1];

			firstNavTab.Selectable.selectOnLeft = lastNavTab.Selectable;
			lastNavTab.Selectable.selectOnRight = firstNavTab.Selectable;
		}

		RefreshGrid();
	}

	/// <summary>
	/// A custom tab joins the grid and the selection group but not m_tabGroups. It therefore gets
	/// no d-pad links, no refresh and is never chosen as the default selection.
	/// </summary>
	public void AddCustomTab(UINavTab a_tab)
	{
		a_tab.transform.SetParent(m_tabGrid.transform, false);
		a_tab.transform.localPosition = Vector3.zero;
		m_selectableGroup.Add(a_tab.Selectable);
		RefreshGrid();
	}

	public void RefreshGrid()
	{
		//Positioning makes a lot of assumptions, so we force a repositioning using the default values for that first
		m_tabGrid.repositionNow = true;
		m_tabGrid.Reposition();
	}

	/// <summary>
	/// Runs on each map state update: it auto-hides both displays, makes sure tabs exist, refreshes
	/// every tab and then sets the default selection. The default is chosen in this order: the
	/// session-remembered tab, the first playable tab after the just-completed one, the first
	/// playable tab, the first token-giving tab, and finally the very first tab.
	/// </summary>
	private void OnChallengeMapUpdateState(ChallengeResultData a_lastChallengeResult, ChallengeMap.StateData a_stateData)
	{
		foreach (UIChallengeNavDisplay display in Displays)
		{
			display.Transition.SetAutoHide(true);
		}
		
		//We need to make sure that we have very first set of tabs before anything because we will use them to work out the default selectable
		if(m_tabGroups.Count == 0) CreateTabs();

		//Get other default possibilities
		UIChallengeNavTab defaultTab = null;
		UIChallengeNavTab secondDefaultTab = null;
		UIChallengeNavTab tokenTab = null;
		UIChallengeNavTab completedTab = null;
		UIChallengeNavTab sessionTab = null;

		//Decide if we have a session selection
		bool hasSessionSelection = m_sessionSelectionHistory.ContainsKey(ChallengeManager.Instance.ChallengeSet.name);

		int completedCount = Challenge.GetCompletedCount(ProfileManager.Instance.Profile.ChallengeData);

		for(int tierGroup_i = 0; tierGroup_i < m_tabGroups.Count; ++tierGroup_i)
		{
			TabGroup tierGroup = m_tabGroups[tierGroup_i];

			//Work out if the next to be unlocked tier is locked
			bool forceLocked = tierGroup_i > 0 && !tierGroup.Tier.IsUnlocked(completedCount) && tierGroup.Tier != a_stateData.NextLockedTier;

			for(int tab_i = 0; tab_i < tierGroup.Tabs.Count; ++tab_i)
			{
				UIChallengeNavTab tab = tierGroup.Tabs[tab_i];
				
				// Refresh recomputes Locked and Completed, which the checks below read.
				tab.Refresh(forceLocked);

				// With a remembered session selection, the default search is skipped entirely.
				if(!hasSessionSelection)
				{
					//Get the default tab
					if(a_lastChallengeResult != null && !string.IsNullOrEmpty(a_lastChallengeResult.ChallengeId) && tab.ChallengeCardPrefab.ChallengePrefab.Id == a_lastChallengeResult.ChallengeId)
					{
						completedTab = tab;
					}

					if(!tab.Locked && !tab.Completed)
					{
						// Only a playable tab met after the completed tab becomes the second
						// default, and clearing completedTab stops later tabs from replacing it.
						// With tab 1 just completed, tab 2 locked and tabs 3 and 4 playable, the
						// second default is tab 3.
						if(completedTab != null && tab != completedTab)
						{
							secondDefaultTab = tab;
							completedTab = null;
						}
						
						if(defaultTab == null)
						{
							defaultTab = tab;
						}
					}
					
					if(tokenTab == null && tab.ChallengeCardPrefab.CanGiveTokens)
					{
						tokenTab = tab;
					}
				}
				if(hasSessionSelection && sessionTab == null && tab.ChallengeCardPrefab.CardData.Id == m_sessionSelectionHistory[ChallengeManager.Instance.ChallengeSet.name])
				{
					sessionTab = tab;
				}
			}
		}

		// Every branch except the last clears the group's history before setting the default. The
		// last-resort fallback to the first tab leaves history as it is.
		if(sessionTab != null)
		{
			SelectableGroup.ClearHistory();
			SelectableGroup.DefaultSelectable = sessionTab.Selectable;
		}
		else if(secondDefaultTab != null)
		{
			SelectableGroup.ClearHistory();
			SelectableGroup.DefaultSelectable = secondDefaultTab.Selectable;
		}
		else if(defaultTab != null)
		{
			SelectableGroup.ClearHistory();
			SelectableGroup.DefaultSelectable = defaultTab.Selectable;
		}
		else if(tokenTab != null)
		{
			SelectableGroup.ClearHistory();
			SelectableGroup.DefaultSelectable = tokenTab.Selectable;
		}
		else if(m_tabGroups.Count > 0)
		{
			// Tabs[0] exists because groups are only created for tiers with cards.
			SelectableGroup.DefaultSelectable = m_tabGroups[0].Tabs[0].Selectable;
		}
	}

	/// <summary>
	/// Records a non-empty target in the session history, highlights the tab whose card id matches
	/// and fills the matching display. A null or empty target keeps the previous history entry and
	/// hides both displays.
	/// </summary>
	private void OnChallengeMapTargetSet(string a_targetId)
	{
		//Update the session selection history
		if(!string.IsNullOrEmpty(a_targetId))
		{
			m_sessionSelectionHistory[ChallengeManager.Instance.ChallengeSet.name] = a_targetId;
		}

		UIChallengeNavTab tabToHighlight = null;

		// The loop keeps going after a match so that every tab receives UpdateTarget; tabs after
		// the match are unequal to it and get false.
		foreach(UIChallengeNavTab tab in ChallengeTabs)
		{
			if (tab.ChallengeCardPrefab.CardData.Id == a_targetId)
			{
				tabToHighlight = tab;
			}
			
			//Highlight
			tab.UpdateTarget(tab == tabToHighlight);
		}
		
		if(tabToHighlight != null)
		{
			UIChallengeNavDisplay display = m_defaultDisplay;
			UIChallengeNavDisplay.Data data = new UIChallengeNavDisplay.Data();

			// Locked is defined as FailedRequirement being non-null, so the requirement here is
			// never null.
			if(tabToHighlight.Locked)
			{
				//Show the reason why the tab is locked
				IChallengeRequirement requirement = tabToHighlight.FailedRequirement;
				display = m_lockedDisplay;
				data.Reader = requirement.RequirementText;
				data.StringLib = requirement.RequirementTextStringLibrary;
			}
			else
			{
				//Show card details
				data.Reader = tabToHighlight.ChallengeCardPrefab.Title;
				data.StringLib = tabToHighlight.ChallengeCardPrefab.StringLibrary;
				data.SpriteName = tabToHighlight.ChallengeCardPrefab.ChallengePrefab.SpriteName;

				// Gold wins over silver. With neither, Border keeps its default of None, which
				// tweens out any border already shown.
				if(tabToHighlight.ChallengeCardPrefab.PlayerHasGoldToken)
				{
					data.Border = UIChallengeNavDisplay.BorderType.Gold;
				}
				else if(tabToHighlight.ChallengeCardPrefab.PlayerHasSilverToken)
				{
					data.Border = UIChallengeNavDisplay.BorderType.Silver;
				}
			}

			SetDisplay(display, data);
		}
		else
		{
			// A null display matches neither entry, so both displays hide.
			SetDisplay(null, null);
		}
	}

	/// <summary>
	/// Shows and fills only the display equal to a_display and auto-hides the other one.
	/// </summary>
	public void SetDisplay(UIChallengeNavDisplay a_display, UIChallengeNavDisplay.Data a_data)
	{
		foreach (UIChallengeNavDisplay display in Displays)
		{
			if (display == a_display)
			{
				display.Transition.SetAutoShow();
				display.Set(a_data);
			}
			else
			{
				display.Transition.SetAutoHide(false);
			}
		}
	}

	/// <summary>
	/// Ignores which tab was pressed and activates the map's current target.
	/// </summary>
	private void OnTabSelected(UINavTab a_tab)
	{
		m_challengeMap.ActivateTargetChallenge();
	}

	/// <summary>
	/// Linear search over all challenge tabs by card id, returning null when none match. The unlock
	/// callbacks below use the result without a null check, so every card they pass must have a
	/// tab.
	/// </summary>
	private UIChallengeNavTab GetTab(string a_id)
	{
		for(int group_i = 0; group_i < m_tabGroups.Count; ++group_i)
		{
			TabGroup group = m_tabGroups[group_i];
			
			for(int tab_i = 0; tab_i < group.Tabs.Count; ++tab_i)
			{
				UIChallengeNavTab tab = group.Tabs[tab_i];

				if(tab.ChallengeCardPrefab.CardData.Id == a_id)
				{
					return tab;
				}
			}
		}

		return null;
	}

	private void OnPrepareTokenState(ChallengeResultData a_lastChallengeResult)
	{
		UIChallengeNavTab tab = GetTab(a_lastChallengeResult.ChallengeId);

		if(tab != null)
		{
			tab.PrepareTokenState(a_lastChallengeResult.GoldTokenId);
		}
	}

	/// <summary>
	/// Gives each newly unlocked card a locked look before its unlock animation; Unlock later
	/// restores it.
	/// </summary>
	private void OnPrepareUnlocks(ChallengeMap.StateData a_stateData)
	{
		List<ChallengeCard> newChallengeCards = a_stateData.NewChallengeCards;

		for(int card_i = 0; card_i < newChallengeCards.Count; ++card_i)
		{
			ChallengeCard challengeCard = newChallengeCards[card_i];
			UIChallengeNavTab tab = GetTab(challengeCard.CardData.Id);
			tab.PrepareUnlock();
		}
	}

	private void OnUnlock(ChallengeCard a_card)
	{
		UIChallengeNavTab tab = GetTab(a_card.CardData.Id);
		tab.Unlock();
	}

	private void OnPrepareNextLocked(List<ChallengeCard> a_nextLockedCards)
	{
		for(int card_i = 0; card_i < a_nextLockedCards.Count; ++card_i)
		{
			ChallengeCard challengeCard = a_nextLockedCards[card_i];

			UIChallengeNavTab tab = GetTab(challengeCard.CardData.Id);
			tab.PrepareNextLocked();
		}
	}

	private void OnRevealNextLocked(ChallengeCard a_card)
	{
		UIChallengeNavTab tab = GetTab(a_card.CardData.Id);
		tab.RevealNextLocked();
	}

	private void OnCompleteStart(ChallengeResultData a_lastChallengeResult)
	{
		UIChallengeNavTab tab = GetTab(a_lastChallengeResult.ChallengeId);

		if(tab != null)
		{
			tab.OnCompleteStart();
		}
	}

	private void OnUnlockToken(ChallengeResultData a_lastChallengeResult)
	{
		UIChallengeNavTab tab = GetTab(a_lastChallengeResult.ChallengeId);

		if(tab != null)
		{
			tab.UnlockToken(a_lastChallengeResult.GoldTokenId);
		}
	}

	private void OnCompleteEnd(ChallengeResultData a_lastChallengeResult)
	{
		UIChallengeNavTab tab = GetTab(a_lastChallengeResult.ChallengeId);

		if(tab != null)
		{
			tab.OnCompleteEnd();
		}
	}

	/// <summary>
	/// Pairs a tier with the tabs created for its cards; the state update reads Tier to decide
	/// whether those tabs are hidden.
	/// </summary>
	public class TabGroup
	{
		private ChallengeTier m_tier;

		private List<UIChallengeNavTab> m_tabs = new List<UIChallengeNavTab>();

		public TabGroup(ChallengeTier a_tier)
		{
			m_tier = a_tier;
		}

		public ChallengeTier Tier {get{return m_tier;}}
		public List<UIChallengeNavTab> Tabs {get{return m_tabs;}}
	}
}
