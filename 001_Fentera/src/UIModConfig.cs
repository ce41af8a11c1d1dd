/*
 * A menu controller that lists every mod known to ModManager as a UIMod row and edits the current
 * save slot's ordered mod list, ProfileModData. The menu's transition events drive the lifecycle.
 * On show start it builds the rows and a continue button; once shown it locks selection onto its
 * group and hovers the first row; when hidden it destroys the rows. Toggle, MoveUp and MoveDown
 * edit the profile list. UpdateContents then reorders the rows to match, and UpdateLoadedAssets
 * restarts mod asset loading. Inspect swaps the list for a single UIModInfo panel, and
 * CloseInspect restores it. Rows are matched to profile entries by mod name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Fentera.Data;

public class UIModConfig : MonoBehaviour
{
    [SerializeField]
    private UISelectableGroup m_selectableGroup = null;
    [SerializeField]
    private UIScrollView m_modContentsScrollView = null;
    [SerializeField]
    private UITable m_modContentsTable = null;
    [SerializeField]
    private Transform m_modActive = null;
    [SerializeField]
    private Transform m_modInactive = null;
    [SerializeField]
    private UIMod m_modPrefab = null;
    [SerializeField]
    private UIModInfo m_modInfoPrefab = null;
    [SerializeField]
    private StringLink m_modOnString = null;
    [SerializeField]
    private StringLink m_modOffString = null;
    [SerializeField]
    private StringLink m_modInspectString = null;
    [SerializeField]
    private StringLink m_continueString = null;

    /// <summary>
    /// Rows in display order: profile mods first in profile order, then the rest. UpdateContents
    /// maintains this order, and sibling order in the table follows it.
    /// </summary>
    private List<UIMod> m_mods = new List<UIMod>();
    /// <summary>
    /// Set only while an inspect panel is open.
    /// </summary>
    private UIModInfo m_modInfo = null;

    /// <summary>
    /// Handle of the running LoadAssets coroutine, kept so a new load request can stop the previous
    /// one.
    /// </summary>
    private Coroutine m_loadingAssetsCoroutine = null;

    public StringLink ModOnString { get { return m_modOnString; } }

    public StringLink ModOffString { get { return m_modOffString; } }

    public StringLink ModInspectString { get { return m_modInspectString; } }

    private Menu Menu { get { return GetComponent<Menu>(); } }

    private List<ModData> ProfileModData { get { return ProfileManager.Instance.SaveSlotData.Mods; } }

    //---------------------------------------------------------------

    private void Awake()
    {
        Menu menu = Menu;
        menu.OnTransitionStart += OnTransitionStart;
        menu.OnTransitionsComplete += OnTransitionsComplete;

        m_selectableGroup.ScrollAction = OnScrolled;
    }

    //---------------------------------------------------------------

    #region Menu actions

    public void ScrollTo(UIMod a_mod)
    {
        // Scrolls only when the row sticks out of the clip region vertically. Example: a clip
        // offset y of 0 and a height of 400 give a top of 200 and a bottom of -200. A row at y 250
        // with height 50 has its top at 275, which exceeds 200, so the view is reset and moved by
        // -275.
        UIPanel panel = m_modContentsScrollView.GetComponent<UIPanel>();
        Vector4 clipRegion = panel.finalClipRegion;
        Vector2 clipOffset = panel.clipOffset;
        Vector3 modPos = a_mod.transform.localPosition;

        UIWidget widget = a_mod.GetComponent<UIWidget>();
        float modHeight = widget.height;

        // NOTE: Scrollable rect only at vertical axis.
        float clipRegionTop = clipOffset.y + clipRegion.w * 0.5f;
        float clipRegionBottom = clipRegionTop - clipRegion.w;
        float modTop = modPos.y + modHeight * 0.5f;
        float modBottom = modTop - modHeight;

        if (modTop > clipRegionTop)
        {
            float newY = -modTop;
            m_modContentsScrollView.ResetPosition();
            m_modContentsScrollView.MoveRelative(new Vector3(0.0f, newY, 0.0f));
        }
        else if (modBottom < clipRegionBottom)
        {
            // Example: with a clip height of 400, a row whose bottom is at -350 gives newY = 350 -
            // 400 = -50.
            float newY = -modBottom - clipRegion.w;
            m_modContentsScrollView.ResetPosition();
            m_modContentsScrollView.MoveRelative(new Vector3(0.0f, newY, 0.0f));
        }
    }

    public void Toggle(UIMod a_mod)
    {
        // Removal finds the entry by mod name. Adding appends, so a newly enabled mod goes to the
        // end of the profile order.
        if (a_mod.InProfile)
        {
            int profileDataIndex = FindProfileDataIndex(a_mod);
            ProfileModData.RemoveAt(profileDataIndex);
        }
        else
        {
            ModData modData = new ModData()
            {
                Name = a_mod.Mod.ModName
            };

            ProfileModData.Add(modData);
        }

        UpdateContents();
        UpdateLoadedAssets();
    }

    public void MoveUp(UIMod a_mod)
    {
        List<ModData> profileModData = ProfileModData;

        int index = FindProfileDataIndex(a_mod);
        ModData modData = profileModData[index];
        profileModData.RemoveAt(index);
        // Example: an entry at index 2 is removed and reinserted at 1, swapping places with the
        // entry above it.
        profileModData.Insert(index - 1, modData);

        UpdateContents();
        UpdateLoadedAssets();
    }

    public void MoveDown(UIMod a_mod)
    {
        List<ModData> profileModData = ProfileModData;

        int index = FindProfileDataIndex(a_mod);
        ModData modData = profileModData[index];
        profileModData.RemoveAt(index);
        // Example: an entry at index 2 is reinserted at 3, after the entry that shifted down into
        // index 2.
        profileModData.Insert(index + 1, modData);

        UpdateContents();
        UpdateLoadedAssets();
    }

    public void Inspect(UIMod a_mod)
    {
        // The panel is parented to the same table as the rows; every other child is then
        // deactivated so only the panel is laid out.
        m_modInfo = Instantiate(m_modInfoPrefab, m_modContentsTable.transform);
        UISelectable selectable = m_modInfo.Selectable;
        m_selectableGroup.Add(selectable);
        m_modInfo.Init(this, a_mod.Mod);

        // Hover is locked onto the panel only if hovering it succeeded.
        if (UISelection.TryHover(selectable))
        {
            UISelection.LockHoveredObject(selectable);
        }

        foreach (Transform transform in m_modContentsTable.transform)
        {
            if (transform != m_modInfo.transform)
            {
                transform.gameObject.SetActive(false);
            }
        }

        m_modContentsTable.Reposition();
        m_modContentsScrollView.ResetPosition();

        // The continue button stays hidden while inspecting; CloseInspect shows it again.
        ShowContinue(false);
    }

    public void CloseInspect()
    {
        foreach (Transform transform in m_modContentsTable.transform)
        {
            transform.gameObject.SetActive(true);
        }

        // Looked up before the panel is destroyed, so hover can return to the inspected mod's row.
        int index = FindModIndex(m_modInfo.Mod);

        UISelection.UnlockHoveredObject(m_modInfo.Selectable);
        m_selectableGroup.Remove(m_modInfo.Selectable);
        Destroy(m_modInfo.gameObject);
        m_modInfo = null;

        UpdateContents();

        ShowContinue(true);

        UIMod mod = m_mods.First();
        if (index != -1)
        {
            mod = m_mods[index];
        }

        UISelection.TryHover(mod.Selectable);
    }
    #endregion

    #region Events
    private void OnTransitionStart(Menu a_menu, bool a_show)
    {
        // Selection in the group is blocked during both show and hide transitions.
        // OnTransitionsComplete unlocks it only after a show.
        UISelection.BlockSelection(m_selectableGroup);

        if (a_show == true)
        {
            Populate();
            ShowContinue(true);
        }
    }

    private void OnTransitionsComplete(Menu a_menu, bool a_show)
    {
        if (a_show == true)
        {
            UISelection.UnlockHoveredObject(m_selectableGroup);
            UISelection.UnlockGroup(m_selectableGroup);
            // The group is locked only if it could become the current group.
            if (UISelection.TrySetGroup(m_selectableGroup, false))
            {
                UISelection.LockGroup(m_selectableGroup);
            }

            UIMod mod = m_mods.FirstOrDefault();
            if (mod != null)
            {
                UISelection.TryHover(mod.Selectable);
            }
        }
        else
        {
            // Rows are destroyed once the hide finishes, and built again at the next show's start.
            Clear();

            ShowContinue(false);
        }
    }

    //--------------

    private void ShowContinue(bool a_show)
    {
        if (a_show == true)
        {
            SelectionNavBar navBar = UI2D.Instance.PrimaryNavBar;

            // The lambda ignores the selectable it receives and pops this menu by its priority.
            NavBarButton.Data data = new NavBarButton.Data()
            {
                Action = s => Continue(),
                Text = m_continueString
            };

            navBar.SetF3Button(data);
        }
        else
        {
            SelectionNavBar navBar = UI2D.Instance.PrimaryNavBar;
            navBar.ClearF3Button();
        }
    }

    private void OnScrolled(UISelectable a_selectable, float a_delta)
    {
        m_modContentsScrollView.Scroll(a_delta);
    }
    #endregion

    private void Continue()
    {
        MenuManager menuManager = MenuManager.Instance;
        Menu menu = Menu;
        menuManager.Pop(menu.Priority);
    }

    //---------------------------------------------------------------

    private void Populate()
    {
        // Creates one row per mod in ModManager order, makes the row drag-scroll the list,
        // registers all three of its selectables in the group, then binds the row. UpdateContents
        // afterwards reorders the rows to the profile.
        List<Mod> mods = ModManager.Instance.Mods;

        for (int i = 0; i < mods.Count; ++i)
        {
            Mod mod = mods[i];

            UIMod uiMod = Instantiate(m_modPrefab, m_modContentsTable.transform);

            // A UIDragScrollView is added only if the prefab lacks one.
            UIDragScrollView iu = uiMod.gameObject.GetComponent<UIDragScrollView>();

            if (iu == null)
                iu = uiMod.gameObject.AddComponent<UIDragScrollView> ();

            iu.scrollView = m_modContentsScrollView;

            IEnumerable<UISelectable> uiSelectables = uiMod.AllSelectables;
            foreach (UISelectable uiSelectable in uiSelectables)
            {
                m_selectableGroup.Add(uiSelectable);
            }

            uiMod.Init(this, mod);

            m_mods.Add(uiMod);
        }

        UpdateContents();
        UpdateLoadedAssets();
    }

    private void Clear()
    {
        for (int i = 0; i < m_mods.Count; ++i)
        {
            UIMod uiMod = m_mods[i];

            m_selectableGroup.Remove(uiMod.Selectable);

            Destroy(uiMod.gameObject);
        }

        m_mods.Clear();
    }

    /// <summary>
    /// Example: with mods A, B, C and profile [C, A], the first pass moves C to 0 and A to 1,
    /// leaving B at 2. The second pass keeps B at 2, marked as not in the profile. Final siblings:
    /// active marker 0, C 1, A 2, inactive marker 3, B 4.
    /// </summary>
    private void UpdateContents()
    {
        List<ModData> profileModData = ProfileModData;

        // First pass - check active mods.
        // NOTE: We remove mods that have become unavailable.
        for (int i = 0; i < profileModData.Count; ++i)
        {
            ModData modData = profileModData[i];
            int index = FindModIndex(modData);
            if (index != -1)
            {
                UIMod uiMod = m_mods[index];
                m_mods.RemoveAt(index);
                m_mods.Insert(i, uiMod);

                uiMod.InProfile = true;
            }
            else
            {
                // Mod not found, it must have gone missing - it may have been renamed or deleted.
                profileModData.RemoveAt(i--);
            }
        }

        // Second pass - check inactive mods.
        Mod[] inactiveMods = ModManager.Instance.Mods.Where(m => profileModData.Any(d => d.Name == m.ModName) == false).ToArray();
        for (int i = 0; i < inactiveMods.Length; ++i)
        {
            Mod mod = inactiveMods[i];
            int index = FindModIndex(mod);
            UIMod uiMod = m_mods[index];
            m_mods.RemoveAt(index);
            m_mods.Insert(profileModData.Count + i, uiMod);

            uiMod.InProfile = false;
        }

        //--

        m_modActive.SetSiblingIndex(0);

        //--

        // Third pass - move the objects in the UI to the order of the list we've just generated.
        for (int i = 0; i < m_mods.Count; ++i)
        {
            UIMod uiMod = m_mods[i];

            // Each row sits one after the active marker, and inactive rows one more, after the
            // inactive marker placed below at 1 + profile count.
            int siblingIndex = i + 1; // +1 for the active marker.
            if (uiMod.InProfile == false)
            {
                ++siblingIndex; // +1 for the inactive marker.
            }

            uiMod.transform.SetSiblingIndex(siblingIndex);

            // By this point m_mods is fully ordered, so each row's previous and next entries are
            // its final neighbours.
            UpdateNeighbours(i);
        }

        //--

        m_modInactive.SetSiblingIndex(1 + profileModData.Count);

        m_modContentsTable.Reposition();
        m_modContentsScrollView.ResetPosition();
    }

    private void UpdateLoadedAssets()
    {
        for (int i = 0; i < m_mods.Count; ++i)
        {
            UIMod uiMod = m_mods[i];
            // Profile rows show as loading before the load starts; each row's own OnCompleteLoad
            // handler later settles its status.
            uiMod.Status = uiMod.InProfile ? UIModStatus.Loading : UIModStatus.None;
        }

        if (m_loadingAssetsCoroutine != null)
        {
            // Stopping an in-flight load keeps at most one LoadAssets coroutine running.
            StopCoroutine(m_loadingAssetsCoroutine);
            m_loadingAssetsCoroutine = null;
        }

        m_loadingAssetsCoroutine = StartCoroutine(LoadAssets());
    }

    private IEnumerator LoadAssets()
    {
        // Waits on the asset manager's load, then clears the handle so a finished coroutine is not
        // stopped later.
        yield return AssetManager.Instance.LoadModAssets();

        m_loadingAssetsCoroutine = null;
    }

    /// <summary>
    /// Passes null for a missing neighbour at either end of the list.
    /// </summary>
    private void UpdateNeighbours(int a_modIndex)
    {
        UIMod previousMod = null;
        int previousModIndex = a_modIndex - 1;
        if (previousModIndex >= 0)
            previousMod = m_mods[previousModIndex];

        UIMod nextMod = null;
        int nextModIndex = a_modIndex + 1;
        if (nextModIndex < m_mods.Count)
            nextMod = m_mods[nextModIndex];

        UIMod mod = m_mods[a_modIndex];
        mod.SetNeighbours(previousMod, nextMod);
    }

    /// <summary>
    /// Linear search by mod name. Returns -1 when the mod has no profile entry.
    /// </summary>
    private int FindProfileDataIndex(UIMod a_mod)
    {
        List<ModData> profileModData = ProfileModData;
        for (int i = 0; i < profileModData.Count; ++i)
        {
            ModData modData = profileModData[i];
            if (modData.Name == a_mod.Mod.ModName)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Matches a profile entry to a row by name. Returns -1 when no row has that name, which
    /// UpdateContents treats as a missing mod.
    /// </summary>
    private int FindModIndex(ModData a_modData)
    {
        for (int i = 0; i < m_mods.Count; ++i)
        {
            UIMod uiMod = m_mods[i];
            if (uiMod.Mod.ModName == a_modData.Name)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Matches by reference to the Mod object rather than by name.
    /// </summary>
    private int FindModIndex(Mod a_mod)
    {
        for (int i = 0; i < m_mods.Count; ++i)
        {
            UIMod uiMod = m_mods[i];
            if (uiMod.Mod == a_mod)
            {
                return i;
            }
        }

        return -1;
    }
}
