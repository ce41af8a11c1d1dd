/*
 * Shows the current page of an encounter: its text, any queued announcements with a tinted icon,
 * and a column of option buttons built after a per-page delay. Once AttachEncounter subscribes the
 * panel, the Encounter pushes pages into UpdatePage and refreshes into OnEncounterRefreshed.
 * UpdatePage stores a PageOptionsData that Update counts down before SetPageOptions builds the
 * buttons. A choice, from a button's event or a number key, unfocuses the panel, tweens the chosen
 * button into a holder and runs the page option only when that tween ends. Each rebuild first
 * clears the old buttons, and m_currentPage, m_pageOptionButtons and m_lastChosenButton are shared
 * by all these paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EncounterPanel : MonoBehaviour
{
  [SerializeField]
  private UILabel m_pageText;
  [SerializeField]
  private UILabel m_announcementText;
  [SerializeField]
  private UISprite m_announcementSprite;
  [SerializeField]
  private PageOptionButton m_pageOptionButtonPrefab;
  [SerializeField]
  private PageOptionButton m_nextPageOptionButtonPrefab;
  [SerializeField]
  private UITable m_layoutTable;
  [SerializeField]
  private UITable m_pageOptionTable;
  [SerializeField]
  private Transform m_selectedChoiceTransform;
  [SerializeField]
  private EffectSet m_effectSet;
  [SerializeField]
  private Model m_model;
  [SerializeField]
  private UISelectableGroup m_selectableGroup;
  /// <summary>
  /// Page whose options are shown. ResetPanel sets it to null, and OnEncounterRefreshed ignores
  /// refreshes while it is null; the chosen option is later executed on it.
  /// </summary>
  private Page m_currentPage;
  /// <summary>
  /// Chosen button, moved out of m_pageOptionButtons into the selected-choice holder. It stays
  /// there until the next choice or a full ResetPanel destroys it.
  /// </summary>
  private PageOptionButton m_lastChosenButton;
  private Color m_defaultAnnouncementSpriteColor;
  /// <summary>
  /// Pending option build; while it is non-null, Update advances m_timer toward its Delay.
  /// </summary>
  private EncounterPanel.PageOptionsData m_pageOptionsData;
  private float m_timer;
  /// <summary>
  /// Set by Focus and cleared by Unfocus; Update reads number keys only while it is true.
  /// </summary>
  private bool m_listenForKeys;
  /// <summary>
  /// Live buttons in display order; a button's position here is its ButtonIndex and drives the
  /// up/down navigation links.
  /// </summary>
  private List<PageOptionButton> m_pageOptionButtons = new List<PageOptionButton>();

  public UISelectableGroup SelectableGroup
  {
    get
    {
      return this.m_selectableGroup;
    }
  }

  private void Awake()
  {
    this.m_model.Init((Race) null, (InventorySlot) null);
    this.m_effectSet.Init();
    // Captured before any page tints the sprite, so UpdatePage always multiplies this untinted
    // base rather than the colour left by the previous page.
    this.m_defaultAnnouncementSpriteColor = this.m_announcementSprite.color;
    this.ResetPanel(true);
  }

  private void Update()
  {
    if (this.m_pageOptionsData != null)
    {
      // AddPageOptionsData zeroes the timer and calls Update directly, so a Delay of 0 builds the
      // options inside that same call. A Delay of 0.5 at 60 frames per second waits about 30
      // frames. SelectionIndex keeps its default of -1 here, so no option is pre-hovered by index.
      if ((double) this.m_timer >= (double) this.m_pageOptionsData.Delay)
      {
        this.SetPageOptions(this.m_pageOptionsData.EncounterTree, this.m_pageOptionsData.Page, this.m_pageOptionsData.SelectionIndex);
        this.m_pageOptionsData = (EncounterPanel.PageOptionsData) null;
      }
      else
        this.m_timer += Time.deltaTime;
    }
    if (!this.m_listenForKeys)
      return;
    // Only the first nine buttons get keys. KeyCode 49 is Alpha1, so the button at list position 2
    // listens for the 3 key. Continue and disabled buttons are skipped but still use up their
    // position, and the handler receives the button's OptionIndex, not its list position.
    for (int index = 0; index < this.m_pageOptionButtons.Count && index < 9; ++index)
    {
      PageOptionButton button = this.m_pageOptionButtons[index];
      if (!button.IsContinueOption && button.State != PageOptionButton.StateType.Disabled)
      {
        KeyCode key = (KeyCode) (49 + index);
        if (Input.GetKeyDown(key))
          this.OnOptionChosen(button, button.OptionIndex);
      }
    }
  }

  /// <summary>
  /// The full reset also destroys a chosen button left over from earlier, so stale content does not
  /// carry into the new encounter.
  /// </summary>
  public void AttachEncounter(Encounter a_encounter)
  {
    a_encounter.OnCurrentPageSet += new Encounter.PageDelegate(this.UpdatePage);
    a_encounter.OnRefresh += new Encounter.EncounterDelegate(this.OnEncounterRefreshed);
    this.ResetPanel(true);
  }

  public void DetachEncounter(Encounter a_encounter)
  {
    this.ResetPanel(true);
    // New delegate instances still unsubscribe correctly, because C# delegate equality compares
    // the target and the method.
    a_encounter.OnCurrentPageSet -= new Encounter.PageDelegate(this.UpdatePage);
    a_encounter.OnRefresh -= new Encounter.EncounterDelegate(this.OnEncounterRefreshed);
    this.SelectableGroup.ClearHistory();
  }

  /// <summary>
  /// With a_clearLastChosenOption false, as UpdatePage passes, the previously chosen button stays
  /// in its holder while the new page text appears.
  /// </summary>
  private void ResetPanel(bool a_clearLastChosenOption = true)
  {
    this.m_currentPage = (Page) null;
    this.m_pageText.text = string.Empty;
    this.m_announcementText.text = string.Empty;
    this.m_announcementText.transform.parent.gameObject.SetActive(false);
    this.m_announcementSprite.enabled = false;
    this.m_layoutTable.Reposition();
    if (!a_clearLastChosenOption || !((UnityEngine.Object) this.m_lastChosenButton != (UnityEngine.Object) null))
      return;
    UnityEngine.Object.Destroy((UnityEngine.Object) this.m_lastChosenButton.gameObject);
  }

  private void ClearPageOptions()
  {
    // Each button leaves the selection group before it is destroyed. Unity's Destroy takes effect
    // at the end of the frame, which is why the list is cleared explicitly.
    for (int index = this.m_pageOptionButtons.Count - 1; index >= 0; --index)
    {
      PageOptionButton pageOptionButton = this.m_pageOptionButtons[index];
      this.SelectableGroup.Remove(pageOptionButton.Selectable);
      UnityEngine.Object.Destroy((UnityEngine.Object) pageOptionButton.gameObject);
    }
    this.m_pageOptionTable.Reposition();
    this.m_pageOptionButtons.Clear();
  }

  private void UpdatePage(EncounterTree a_encounterTree, Page a_page)
  {
    this.ResetPanel(false);
    this.m_pageText.text = string.Empty;
    // Called through the encounter's OnCurrentPageSet event.
    VariableString nextText = a_page.GetNextText();
    UIUtils.SetLabelText(this.m_pageText, (IStringLibraryReader) nextText, Encounter.Instance.StringLibrary, new object[0]);
    UILocalize component = this.m_announcementText.GetComponent<UILocalize>();
    component.Clear();
    bool hasAnnouncements = a_encounterTree.HasAnnouncements;
    if (hasAnnouncements)
    {
      Announcement announcement = (Announcement) null;
      // All queued announcements are appended into one label, but only the first one decides the
      // icon and the tint colour.
      using (IEnumerator<Announcement> enumerator = a_encounterTree.AnnouncementQueue.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          Announcement current = enumerator.Current;
          if (announcement == null)
            announcement = current;
          UIUtils.AppendText(this.m_announcementText, current.Reader, current.Library, current.ColourSchemeKey, current.Params);
        }
      }
      this.m_announcementText.transform.parent.gameObject.SetActive(true);
      this.m_announcementSprite.spriteName = (string) announcement.Icon.SpriteName;
      UIColourScheme.ColourScheme textColour = UI2D.Instance.ColourScheme.GetTextColour(announcement.ColourSchemeKey);
      // The tint converts the default colour to HSB, applies the announcement's text colour scheme
      // to it, and multiplies the result component-wise with the default colour again.
      Color color = UIColourScheme.ApplyColourScheme(new HSBColor(this.m_defaultAnnouncementSpriteColor), textColour);
      this.m_announcementSprite.color = this.m_defaultAnnouncementSpriteColor * color;
    }
    // The queue is cleared whether or not it held anything, so announcements appear on one page
    // only.
    a_encounterTree.ClearAnnouncements();
    // The layout is repositioned before the sprite's anchors update and it is re-enabled, so the
    // icon anchors to the label's new place.
    this.m_layoutTable.Reposition();
    if (hasAnnouncements)
    {
      this.m_announcementSprite.UpdateAnchors();
      this.m_announcementSprite.enabled = true;
    }
    this.m_currentPage = a_page;
    this.TriggerEffect("choice");
    this.Focus();
    EncounterPanel.PageOptionsData a_data = new EncounterPanel.PageOptionsData();
    a_data.EncounterTree = a_encounterTree;
    a_data.Page = a_page;
    // The delay comes from the tree, so the tree decides how long options wait to appear after
    // this page's text.
    a_data.Delay = a_encounterTree.ConsumeNextPageDelay();
    this.AddPageOptionsData(a_data);
  }

  private void AddPageOptionsData(EncounterPanel.PageOptionsData a_data)
  {
    this.ClearPageOptions();
    this.m_pageOptionsData = a_data;
    this.m_timer = 0.0f;
    this.Update();
  }

  private void OnOptionChosen(PageOptionButton a_pageOptionButton, int a_index)
  {
    // The previous choice is destroyed here because m_lastChosenButton is about to be replaced by
    // the new one.
    if ((UnityEngine.Object) this.m_lastChosenButton != (UnityEngine.Object) null)
      UnityEngine.Object.Destroy((UnityEngine.Object) this.m_lastChosenButton.gameObject);
    // Unfocusing first stops number-key input and any running vote before the transition starts.
    this.Unfocus();
    this.TransitionOption(a_pageOptionButton, a_index);
  }

  private void TransitionOption(PageOptionButton a_pageOptionButton, int a_index)
  {
    this.m_pageText.text = string.Empty;
    this.m_announcementText.text = string.Empty;
    this.m_announcementSprite.enabled = false;
    a_pageOptionButton.OnTransition();
    // The chosen button must leave m_pageOptionButtons before ClearPageOptions runs, or it would
    // be destroyed along with the other buttons.
    this.m_pageOptionButtons.Remove(a_pageOptionButton);
    this.m_lastChosenButton = a_pageOptionButton;
    this.m_lastChosenButton.SetState(PageOptionButton.StateType.Disabled);
    this.m_lastChosenButton.transform.parent = this.m_selectedChoiceTransform;
    this.SelectableGroup.Remove(this.m_lastChosenButton.Selectable);
    // The tween moves the button to its holder's origin over 0.25 seconds. The captured a_index is
    // the button's OptionIndex, meaning its position in the data list SetPageOptions built.
    Go.to((object) this.m_lastChosenButton.transform, 0.25f, new GoTweenConfig().localPosition(Vector3.zero, false).onComplete((System.Action<AbstractGoTween>) (a => this.OnTransitionOptionComplete(a_index))));
    this.ClearPageOptions();
  }

  private void OnTransitionOptionComplete(int a_index)
  {
    // This runs only once the tween completes, so the page change the option triggers follows the
    // animation.
    this.m_currentPage.ExecuteOption(a_index);
  }

  public void TriggerEffect(string a_event)
  {
    this.m_effectSet.Trigger(a_event, this.m_model, new EffectContext?(), EffectController.EffectChannel.None);
  }

  /// <summary>
  /// Rebuilds options only when a refresh leaves some option of the current page failing its
  /// evaluation or some shown button is disabled. The hovered option is kept across the rebuild.
  /// </summary>
  private void OnEncounterRefreshed(Encounter a_encounter)
  {
    // A failing option or a disabled button means some option's availability may have changed
    // since the last build.
    if (this.m_currentPage == null || !this.m_currentPage.Options.Any<Page.Option>((Func<Page.Option, bool>) (o => !o.Evaluate(a_encounter.behaviour.agent, a_encounter.behaviour.blackboard, a_encounter.behaviour.nestedBlackboards))) && !this.m_pageOptionButtons.Any<PageOptionButton>((Func<PageOptionButton, bool>) (b => b.State == PageOptionButton.StateType.Disabled)))
      return;
    int a_selectedOptionIndex = -1;
    // The hovered button's OptionIndex, not its list position, is passed on, because
    // SetPageOptions compares it against data-list indices. The rebuild happens at once, with no
    // delay.
    PageOptionButton pageOptionButton = this.m_pageOptionButtons.FirstOrDefault<PageOptionButton>((Func<PageOptionButton, bool>) (b => (UnityEngine.Object) b.Selectable == (UnityEngine.Object) b.Selectable.Selection.HoveredObject));
    if ((UnityEngine.Object) pageOptionButton != (UnityEngine.Object) null)
      a_selectedOptionIndex = pageOptionButton.OptionIndex;
    this.SetPageOptions(a_encounter.behaviour, this.m_currentPage, a_selectedOptionIndex);
  }

  private void SetPageOptions(EncounterTree a_encounterTree, Page a_page, int a_selectedOptionIndex)
  {
    this.ClearPageOptions();
    List<PageOptionButton.Data> dataList = new List<PageOptionButton.Data>();
    bool flag = false;
    // When the page uses all its content and some remains, one continue button stands in for every
    // option.
    if (a_page.UseAllContent && a_page.AnyContentRemaining)
    {
      PageOptionButton.Data data = new PageOptionButton.Data();
      data.Prefab = this.m_nextPageOptionButtonPrefab;
      data.IsContinueOption = true;
      data.Option = new Page.Option();
      dataList.Add(data);
    }
    else
    {
      for (int index = 0; index < a_page.Options.Count; ++index)
      {
        PageOptionButton.Data data = new PageOptionButton.Data();
        Page.Option option = a_page.Options[index];
        // Records whether any option passes, whether or not it is shown.
        if (option.Evaluate(a_encounterTree.agent, a_encounterTree.blackboard, a_encounterTree.nestedBlackboards))
          flag = true;
        // An option with empty or missing text takes a continue button in its slot, so data-list
        // indices stay equal to the page's option indices.
        if (option.Content != null && option.Content.HasKey && !string.IsNullOrEmpty(option.Content.GetValue(a_encounterTree.StringLibrary)))
        {
          data.Prefab = this.m_pageOptionButtonPrefab;
          data.Option = option;
          data.StringLibrary = a_encounterTree.StringLibrary;
        }
        else
        {
          data.Prefab = this.m_nextPageOptionButtonPrefab;
          data.IsContinueOption = true;
          data.Option = new Page.Option();
        }
        dataList.Add(data);
      }
      // With no options or none passing, a continue entry is appended after the others.
      if (dataList.Count == 0 || !flag)
      {
        PageOptionButton.Data data = new PageOptionButton.Data();
        data.Prefab = this.m_nextPageOptionButtonPrefab;
        data.IsContinueOption = true;
        data.Option = new Page.Option();
        dataList.Add(data);
      }
    }
    PageOptionButton x = (PageOptionButton) null;
    for (int index = 0; index < dataList.Count; ++index)
    {
      PageOptionButton.Data data = dataList[index];
      // Entries are evaluated again. A failing entry is dropped when it is marked HideOnFailure
      // and shown disabled otherwise. OptionIndex is the data-list position and ButtonIndex the
      // button-list position, and the two drift apart once something is hidden. For example, with
      // options A (hidden), B and C, B gets OptionIndex 1 and ButtonIndex 0.
      bool flag1 = data.Option.Evaluate(a_encounterTree.agent, a_encounterTree.blackboard, a_encounterTree.nestedBlackboards);
      if (flag1 || !data.Option.HideOnFailure)
      {
        data.OptionIndex = index;
        data.ButtonIndex = this.m_pageOptionButtons.Count;
        if (!flag1)
          data.InitialState = PageOptionButton.StateType.Disabled;
        PageOptionButton pageOptionButton = ObjectUtils.Instantiate<PageOptionButton>(data.Prefab, this.m_pageOptionTable.transform, true);
        this.SelectableGroup.Add(pageOptionButton.Selectable);
        pageOptionButton.Init(data);
        pageOptionButton.OnOptionChosen += new PageOptionButton.OnOptionChosenDelegate(this.OnOptionChosen);
        if (data.ButtonIndex > 0)
        {
          // Links this button and the one above it for up/down navigation.
          pageOptionButton.Selectable.selectOnUp = this.m_pageOptionButtons[data.ButtonIndex - 1].Selectable;
          this.m_pageOptionButtons[data.ButtonIndex - 1].Selectable.selectOnDown = pageOptionButton.Selectable;
        }
        // Remembers the button for the requested selection so it can be hovered after the build.
        if (index == a_selectedOptionIndex)
          x = pageOptionButton;
        this.m_pageOptionButtons.Add(pageOptionButton);
      }
    }
    if (DebugMenu_Cheats.EncounterExitOption)
    {
      // Debug exit entry. Its OptionIndex is one past the data list, and its handler logs a
      // warning and then follows the normal choice path.
      PageOptionButton.Data a_data = new PageOptionButton.Data();
      a_data.Option = new Page.Option();
      a_data.OptionIndex = dataList.Count;
      a_data.ButtonIndex = this.m_pageOptionButtons.Count;
      PageOptionButton pageOptionButton1 = ObjectUtils.Instantiate<PageOptionButton>(this.m_pageOptionButtonPrefab, this.m_pageOptionTable.transform, true);
      this.SelectableGroup.Add(pageOptionButton1.Selectable);
      pageOptionButton1.Init(a_data);
      pageOptionButton1.OnOptionChosen += new PageOptionButton.OnOptionChosenDelegate(this.OnCheatOptionChosen);
      PageOptionButton pageOptionButton2 = this.m_pageOptionButtons[a_data.ButtonIndex - 1];
      pageOptionButton1.Selectable.selectOnUp = pageOptionButton2.Selectable;
      pageOptionButton2.Selectable.selectOnDown = pageOptionButton1.Selectable;
      this.m_pageOptionButtons.Add(pageOptionButton1);
      if (this.m_pageOptionButtons.Count == 1)
        x = pageOptionButton1;
    }
    // With two or more buttons, the first and last are linked so up/down navigation wraps around.
    if (this.m_pageOptionButtons.Count > 1)
    {
      UISelectable selectable1 = this.m_pageOptionButtons.First<PageOptionButton>().Selectable;
      UISelectable selectable2 = this.m_pageOptionButtons.Last<PageOptionButton>().Selectable;
      selectable1.selectOnUp = selectable2;
      selectable2.selectOnDown = selectable1;
    }
    this.m_pageOptionTable.Reposition();
    // Focus is taken only when the selection system's current group is not already this panel.
    if ((UnityEngine.Object) this.SelectableGroup.Selection.SelectedGroup != (UnityEngine.Object) this.SelectableGroup)
      this.Focus();
    // Hover is locked when the only button is a continue button.
    bool a_lock = this.m_pageOptionButtons.Count == 1 && this.m_pageOptionButtons[0].IsContinueOption;
    // Hovers the remembered button, otherwise the first button whose TryHoverButton returns true.
    if (!this.TryHoverButton(x, a_lock))
    {
      using (List<PageOptionButton>.Enumerator enumerator = this.m_pageOptionButtons.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          PageOptionButton current = enumerator.Current;
          if (this.TryHoverButton(current, a_lock))
            break;
        }
      }
    }
    // A vote is offered only with more than one button and a connected TwitchManager that allows
    // encounter votes. The nav-bar highlight appears only while fewer than five votes have been
    // used, but the F3 button is set each time.
    if (this.m_pageOptionButtons.Count <= 1)
      return;
    TwitchManager instance = TwitchManager.Instance;
    if (!((UnityEngine.Object) instance != (UnityEngine.Object) null) || !instance.IsConnected || !instance.CanVoteOnEncounter)
      return;
    if (instance.EncounterVoteUsedCount < 5)
      UI2D.Instance.HighlightNavBarElement(NavBarControl.NavElementTag.navbar_twitchvote, true);
    NavBarButton.Data a_data1 = new NavBarButton.Data();
    a_data1.Action = (System.Action<UISelectable>) (s => this.StartTwitchVote());
    a_data1.Text = UIStrings.Instance.TwitchVote;
    a_data1.Element = NavBarControl.NavElementTag.navbar_twitchvote;
    UI2D.Instance.PrimaryNavBar.SetF3Button(a_data1);
  }

  /// <summary>
  /// Returns true for any non-null button in the None state even when the hover fails, so the
  /// fallback loop stops at the first such button. The hover is locked only when it succeeded.
  /// </summary>
  private bool TryHoverButton(PageOptionButton a_button, bool a_lock)
  {
    if ((UnityEngine.Object) a_button != (UnityEngine.Object) null && a_button.State == PageOptionButton.StateType.None)
    {
      if (UISelection.TryHover(a_button.Selectable) && a_lock)
        UISelection.LockHoveredObject((IUISelectionObject) a_button.Selectable);
      return true;
    }
    return false;
  }

  /// <summary>
  /// The group is unlocked first so TrySetGroup can switch to it, and it is locked again only when
  /// that switch succeeds.
  /// </summary>
  public void Focus()
  {
    this.m_listenForKeys = true;
    UISelection.UnlockGroup((IUISelectionObject) this.SelectableGroup);
    if (!UISelection.TrySetGroup(this.SelectableGroup, false))
      return;
    UISelection.LockGroup((IUISelectionObject) this.SelectableGroup, (UISelectableGroup) null);
  }

  /// <summary>
  /// Besides stopping key input, this blocks selection within the group, removes the F3 vote button
  /// and stops any vote in progress.
  /// </summary>
  private void Unfocus()
  {
    this.m_listenForKeys = false;
    UISelection.UnlockGroup((IUISelectionObject) this.SelectableGroup);
    UISelection.BlockSelection(this.SelectableGroup);
    UI2D.Instance.PrimaryNavBar.ClearF3Button();
    this.StopTwitchVote();
  }

  private void StartTwitchVote()
  {
    // The F3 button and highlight are cleared before the manager check, so they go away even when
    // a vote can no longer start.
    UI2D.Instance.PrimaryNavBar.ClearF3Button();
    UI2D.Instance.HighlightNavBarElement(NavBarControl.NavElementTag.navbar_twitchvote, false);
    TwitchManager instance = TwitchManager.Instance;
    if (!((UnityEngine.Object) instance != (UnityEngine.Object) null) || !instance.IsConnected || !instance.CanVoteOnEncounter)
      return;
    ++instance.EncounterVoteUsedCount;
    // The vote receives the live button list, so it sees exactly the buttons that are shown.
    instance.StartEncounterVote(this.m_pageOptionButtons);
  }

  private void StopTwitchVote()
  {
    // The Unity object bool conversion is false for both null and destroyed objects.
    if (!((bool) (UnityEngine.Object) TwitchManager.Instance))
      return;
    TwitchManager.Instance.StopEncounterVote();
  }

  private void OnCheatOptionChosen(PageOptionButton a_pageOptionButton, int a_index)
  {
    UnityEngine.Debug.LogWarning((object) "********DEBUG ENCOUNTER EXIT USED**********");
    this.OnOptionChosen(a_pageOptionButton, a_index);
  }

  public delegate void OnEndEncounterHandler();

  /// <summary>
  /// Deferred arguments for SetPageOptions, held until Update's timer reaches Delay.
  /// </summary>
  private class PageOptionsData
  {
    public int SelectionIndex = -1;
    public EncounterTree EncounterTree;
    public Page Page;
    public float Delay;
  }
}
