/*
 * Drives the start screen's main menu buttons. Start waits for AddonManager, then wires each
 * button's SelectAction and, unless the goblin layout is used, adds a content feed below the
 * settings button. OnReady pushes the ready menu and picks the visible buttons and the first
 * hovered one, depending on whether any profile exists, then enables selection once the menu
 * transition ends. The continue, new game, load and store handlers close the menu before handing
 * control to StartScreenController; settings only switches the pause menu state.
 */
using System.Collections;
using UnityEngine;

public class StartScreenUI : MonoBehaviour
{
	[Header("Menus")]
	[SerializeField]
	private Menu m_readyMenu;

	[Header("Selection")]
	[SerializeField]
	private UISelectableGroup m_selectableGroup;

	[Header("Prefabs")]
	[SerializeField]
	private ContentFeed m_contentFeedPrefab;

	[Header("Dialogues")]
	[SerializeField]
	private Dialogue m_newGameModPopup;

	[Header("Buttons")]
	[SerializeField]
	private UISelectable m_continueButton;

	[SerializeField]
	private UISelectable m_newGameButton;

	[SerializeField]
	private UISelectable m_loadGameButton;

	[SerializeField]
	private UISelectable m_settingsButton;

	[SerializeField]
	private UISelectable m_endlessModeButton;

	[SerializeField]
	private UISelectable m_storeButton;

	[SerializeField]
	private NewsFeedWidget m_newsFeedWidget;

	[SerializeField]
	private Transition m_tempInfoLabel;

	[SerializeField]
	private Transition m_goblinNotificationTransition;

	[SerializeField]
	private GameObject m_newDLCContent;

	[Header("Positioning")]
	[SerializeField]
	private WorldToScreenAnchor m_worldAnchor;

	[SerializeField]
	private UIGrid m_buttonGrid;

	[SerializeField]
	private bool m_useGoblinUI;

	private UISelectable m_firstButton;

	private ContentFeed m_contentFeed;

	private Dialogue m_newGameModDialogue;

	/// <summary>
	/// Runs as a coroutine and checks once per frame, so buttons and anchors are set up only after
	/// AddonManager.Instance exists.
	/// </summary>
	private IEnumerator Start()
	{
		while (AddonManager.Instance == null)
		{
			yield return null;
		}
		InitButtons();
		InitAnchors();
	}

	public void InitAnchors()
	{
		if (StartScreenController.Instance != null)
		{
			StartScreenController.Instance.SetLogoAnchors(ref m_worldAnchor);
		}
	}

	private void InitButtons()
	{
		if (!m_useGoblinUI)
		{
			m_contentFeed = Object.Instantiate(m_contentFeedPrefab, m_buttonGrid.transform);
			// When Init returns false, the feed is still created under the grid but is not added
			// to the selectable group, linked for navigation or given a select action.
			bool flag = m_contentFeed.Init();
			if (flag)
			{
				UISelectable component = m_contentFeed.GetComponent<UISelectable>();
				UISelectable component2 = m_settingsButton.GetComponent<UISelectable>();
				m_selectableGroup.Add(component);
				// Links navigation both ways: down from settings reaches the feed, and up from the
				// feed returns to settings.
				component2.selectOnDown = component;
				component.selectOnUp = component2;
				component.SelectAction = m_contentFeed.OnSelected;
			}
		}
		// Hidden here in every layout; InitSelection shows it again only for an existing profile
		// outside the goblin layout.
		m_endlessModeButton.gameObject.SetActive(false);
		m_continueButton.SelectAction = OnContinuePressed;
		m_newGameButton.SelectAction = OnNewGamePressed;
		m_loadGameButton.SelectAction = OnLoadGamePressed;
		m_storeButton.SelectAction = OnStorePressed;
		m_settingsButton.SelectAction = OnSettingsPressed;
	}

	/// <summary>
	/// With a new profile collection, continue, load, endless, store and the feed are hidden and
	/// new game is hovered first. In the goblin layout, endless is hidden, the notification is
	/// shown and the DLC marker is refreshed. Otherwise endless is shown and store is hidden.
	/// Continue is the default first button.
	/// </summary>
	private void InitSelection()
	{
		m_firstButton = m_continueButton;
		bool flag = ProfileUtils.IsNewGame(ProfileManager.Instance.ProfileCollection);
		if (flag)
		{
			m_continueButton.gameObject.SetActive(false);
			m_loadGameButton.gameObject.SetActive(false);
			m_endlessModeButton.gameObject.SetActive(false);
			m_storeButton.gameObject.SetActive(false);
			if (m_contentFeed != null)
			{
				m_contentFeed.gameObject.SetActive(false);
			}
			m_firstButton = m_newGameButton;
			if (m_goblinNotificationTransition != null)
			{
				m_goblinNotificationTransition.SetAutoHide(false);
			}
			if (m_newDLCContent != null)
			{
				m_newDLCContent.SetActive(false);
			}
		}
		else if (m_useGoblinUI)
		{
			m_endlessModeButton.gameObject.SetActive(false);
			if (m_goblinNotificationTransition != null)
			{
				m_goblinNotificationTransition.SetAutoShow();
			}
			RefreshAddonContentNewState();
		}
		else
		{
			m_endlessModeButton.gameObject.SetActive(true);
			m_storeButton.gameObject.SetActive(false);
			if (m_goblinNotificationTransition != null)
			{
				m_goblinNotificationTransition.SetAutoHide(false);
			}
			if (m_newDLCContent != null)
			{
				m_newDLCContent.SetActive(false);
			}
		}
		// Buttons were just shown or hidden, so the grid is repositioned at once to close the
		// gaps.
		m_buttonGrid.repositionNow = true;
		m_buttonGrid.Reposition();
		if (m_tempInfoLabel != null)
		{
			m_tempInfoLabel.SetAutoHide(false);
		}
		// For an existing profile whose LastSaveSVNBuild is 42659 or lower, the info label is
		// shown and the control upgrade patch runs. Otherwise the label stays hidden.
		if (!flag && ProfileManager.Instance.Profile != null && ProfileManager.Instance.Profile.LastSaveSVNBuild <= 42659)
		{
			if (m_tempInfoLabel != null)
			{
				m_tempInfoLabel.SetAutoShow();
			}
			PatchUtils.Standalone_42659_ControlUpgrade();
		}
	}

	private void SetSelection()
	{
		UISelection.UnlockGroup(m_selectableGroup);
		// The group is locked only if it could be made current; the first button is hovered either
		// way.
		if (UISelection.TrySetGroup(m_selectableGroup, false))
		{
			UISelection.LockGroup(m_selectableGroup, null);
		}
		UISelection.TryHover(m_firstButton);
	}

	private void OnContinuePressed(UISelectable a_selectable)
	{
		CloseMenu();
		StartScreenController.Instance.StartGame();
	}

	private void OnNewGamePressed(UISelectable a_selectable)
	{
		// With no free slot left, New Game goes to the load screen instead.
		if (ProfileUtils.GetNumFreeSlots(ProfileManager.Instance.ProfileCollection) == 0)
		{
			OnLoadGamePressed(a_selectable);
		}
		else if ((bool)ModManager.Instance && ModManager.Instance.Mods.Count > 0)
		{
			// Dialogue option 0 starts with mods and option 1 without; both go through
			// OnNewGameWithMods, which closes the dialogue.
			m_newGameModDialogue = Dialogue.Show(m_newGameModPopup);
			m_newGameModDialogue.SetOptionAction(0, delegate
			{
				OnNewGameWithMods(true);
			});
			m_newGameModDialogue.SetOptionAction(1, delegate
			{
				OnNewGameWithMods(false);
			});
		}
		else
		{
			OnNewGameWithMods(false);
		}
	}

	private void OnNewGameWithMods(bool a_usesMods)
	{
		if (m_newGameModDialogue != null)
		{
			m_newGameModDialogue.Close();
			m_newGameModDialogue = null;
		}
		// The current profile is unloaded first. If GetFirstEmptySlot returns anything but -1,
		// that slot becomes the player profile. UsesMods is written to SaveSlotData even when no
		// slot was found.
		ProfileManager.Instance.UnloadProfile();
		if (ProfileManager.Instance.ProfileCollection != null)
		{
			int firstEmptySlot = ProfileUtils.GetFirstEmptySlot(ProfileManager.Instance.ProfileCollection);
			if (firstEmptySlot != -1)
			{
				ProfileManager.Instance.SetPlayerProfile(firstEmptySlot);
			}
			ProfileManager.Instance.SaveSlotData.UsesMods = a_usesMods;
		}
		CloseMenu();
		StartScreenController.Instance.NewGame();
	}

	private void OnLoadGamePressed(UISelectable a_selectable)
	{
		ProfileManager.Instance.UnloadProfile();
		CloseMenu();
		StartScreenController.Instance.LoadGame();
	}

	private void OnStorePressed(UISelectable a_selectable)
	{
		CloseMenu();
		// RefreshAddonContentNewState is passed to OpenStore as a callback, so the unseen-addon
		// marker can be recomputed.
		StartScreenController.Instance.OpenStore(RefreshAddonContentNewState);
	}

	private void RefreshAddonContentNewState()
	{
		if (m_newDLCContent != null)
		{
			m_newDLCContent.SetActive(StartScreenHelper.Instance.AddonContent.HasUnseenAddons());
		}
	}

	private void OnSettingsPressed(UISelectable a_selectable)
	{
		MenuManager.Instance.PauseMenuManager.SetState(PauseMenuManager.StateType.Settings);
	}

	public void OnReady()
	{
		UISelection.BlockSelection(m_selectableGroup);
		MenuManager.Instance.Push(m_readyMenu);
		StartCoroutine(WaitForSelection());
	}

	private IEnumerator WaitForSelection()
	{
		InitSelection();
		// InitSelection runs at once, but the group is selected and hovered only after MenuManager
		// stops transitioning.
		while (MenuManager.Instance.IsTransitioning)
		{
			yield return null;
		}
		SetSelection();
	}

	/// <summary>
	/// Releases the hover lock and the group lock, blocks further selection, and pops the ready
	/// menu by its priority.
	/// </summary>
	private void CloseMenu()
	{
		UISelection.UnlockHoveredObject(m_selectableGroup);
		UISelection.UnlockGroup(m_selectableGroup);
		UISelection.BlockSelection(m_selectableGroup);
		MenuManager.Instance.Pop(m_readyMenu.Priority);
	}
}
