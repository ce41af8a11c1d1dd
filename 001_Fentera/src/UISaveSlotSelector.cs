using System.Collections;
using UnityEngine;
using Fentera.Data;

/// <summary>
/// The save slot screen: one UISaveSlotContainer per slot of the profile collection, from which
/// the player loads a slot, or deletes or mods one after confirming. ChooseSlot shows the screen
/// and ends once a slot is loaded, leaving its index in ProfileManager.SaveSlot; if backing out is
/// allowed and the player backs out, SaveSlot is left at -1.
/// </summary>
public class UISaveSlotSelector : MonoBehaviour
{
    #region Inspector

#pragma warning disable 0649
    [SerializeField]
    private UISaveSlotContainer[] m_slotContainers = new UISaveSlotContainer[0];

    /// <summary>
    /// Option 0 confirms the delete, option 1 keeps the slot. Without a prefab slots are deleted at
    /// once.
    /// </summary>
    [SerializeField]
    private Dialogue m_deleteDialoguePrefab;

    /// <summary>
    /// Option 0 turns mods on for the slot, option 1 leaves it. Without a prefab mods are turned on
    /// at once.
    /// </summary>
    [SerializeField]
    private Dialogue m_modDialoguePrefab;
#pragma warning restore 0649

    #endregion

    private const int k_noSlot = -1;

    private bool m_isChoosing;
    private bool m_canCancel;
    private int m_chosenSlot = k_noSlot;
    private Dialogue m_openDialogue;

    public static UISaveSlotSelector Instance { get; private set; }

    private Menu Menu { get { return GetComponent<Menu>(); } }

    #region Monobehaviours

    private void Awake()
    {
        Instance = this;

        foreach (UISaveSlotContainer container in m_slotContainers)
        {
            container.OnLoadSave += OnLoadSave;
            container.OnDeleteSave += OnDeleteSave;
            container.OnModSave += OnModSave;
        }
    }

    private void OnDestroy()
    {
        foreach (UISaveSlotContainer container in m_slotContainers)
        {
            if (container != null)
            {
                container.OnLoadSave -= OnLoadSave;
                container.OnDeleteSave -= OnDeleteSave;
                container.OnModSave -= OnModSave;
            }
        }

        if (Instance == this)
        {
            Instance = null;
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Shows the current profile collection: each container gets its slot's data, containers
    /// beyond the number of slots are hidden, and the rows are linked for up and down navigation.
    /// </summary>
    public void Init()
    {
        ProfileCollectionData collection = ProfileManager.Instance.ProfileCollection;
        int slotCount = collection != null ? collection.Slots.Count : 0;

        UISaveSlotContainer previous = null;
        for (int i = 0; i < m_slotContainers.Length; ++i)
        {
            UISaveSlotContainer container = m_slotContainers[i];
            bool hasSlot = i < slotCount;
            container.gameObject.SetActive(hasSlot);
            if (!hasSlot)
            {
                continue;
            }

            container.Slot = i;
            container.Data = collection.Slots[i];
            container.InitSelection();
            container.SelectableGroup.SelectAction = container.Select;

            container.SelectableGroup.selectOnUp = previous != null ? previous.SelectableGroup : null;
            container.SelectableGroup.selectOnDown = null;
            if (previous != null)
            {
                previous.SelectableGroup.selectOnDown = container.SelectableGroup;
            }
            previous = container;
        }
    }

    /// <summary>
    /// Shows the screen until a slot is loaded. With a_mustChoose the player cannot back out;
    /// otherwise backing out ends it with ProfileManager.SaveSlot at -1.
    /// </summary>
    public IEnumerator ChooseSlot(bool a_mustChoose)
    {
        m_canCancel = !a_mustChoose;
        m_chosenSlot = k_noSlot;
        m_isChoosing = true;

        foreach (UISaveSlotContainer container in m_slotContainers)
        {
            container.SelectableGroup.CancelAction = m_canCancel ? (System.Action<UISelectable>)OnCancel : null;
        }

        MenuManager menuManager = MenuManager.Instance;
        Menu menu = Menu;
        if (menu != null)
        {
            while (!menuManager.Push(menu))
            {
                yield return null;
            }

            while (menuManager.IsTransitioning)
            {
                yield return null;
            }
        }
        else
        {
            gameObject.SetActive(true);
        }

        TakeSelection(FirstShownContainer());

        while (m_isChoosing)
        {
            yield return null;
        }

        // Nothing on this screen takes input while it closes.
        UISaveSlotContainer shown = FirstShownContainer();
        if (shown != null)
        {
            UISelection.BlockSelection(shown.SelectableGroup);
        }

        if (menu != null)
        {
            menuManager.Pop(menu.Priority);

            while (menuManager.IsTransitioning)
            {
                yield return null;
            }
        }
        else
        {
            gameObject.SetActive(false);
        }

        ProfileManager.Instance.SaveSlot = m_chosenSlot;
    }

    #endregion

    #region Container Events

    private void OnLoadSave(UISaveSlotContainer a_container)
    {
        if (!m_isChoosing || m_openDialogue != null)
        {
            return;
        }

        m_chosenSlot = a_container.Slot;
        m_isChoosing = false;
    }

    private void OnCancel(UISelectable a_selectable)
    {
        if (!m_isChoosing || !m_canCancel || m_openDialogue != null)
        {
            return;
        }

        m_chosenSlot = k_noSlot;
        m_isChoosing = false;
    }

    private void OnDeleteSave(UISaveSlotContainer a_container)
    {
        if (!m_isChoosing || m_openDialogue != null || !a_container.HasData)
        {
            return;
        }

        Confirm(m_deleteDialoguePrefab, a_container, () => a_container.DeleteSlot());
    }

    private void OnModSave(UISaveSlotContainer a_container)
    {
        if (!m_isChoosing || m_openDialogue != null || !a_container.HasData || a_container.Data.UsesMods)
        {
            return;
        }

        Confirm(m_modDialoguePrefab, a_container, () => a_container.ModSlot());
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Runs a_action on the container once the dialogue's first option is chosen (at once when
    /// there is no dialogue), then refreshes the container and gives it the selection back.
    /// </summary>
    private void Confirm(Dialogue a_dialoguePrefab, UISaveSlotContainer a_container, System.Action a_action)
    {
        if (a_dialoguePrefab == null)
        {
            a_action();
            Refresh(a_container);
            return;
        }

        Dialogue dialogue = Dialogue.Show(a_dialoguePrefab);
        m_openDialogue = dialogue;
        dialogue.SetOptionAction(0, () =>
        {
            CloseDialogue(dialogue);
            a_action();
            Refresh(a_container);
        });
        dialogue.SetOptionAction(1, () =>
        {
            CloseDialogue(dialogue);
            TakeSelection(a_container);
        });
    }

    private void CloseDialogue(Dialogue a_dialogue)
    {
        a_dialogue.Close();
        if (m_openDialogue == a_dialogue)
        {
            m_openDialogue = null;
        }
    }

    /// <summary>
    /// The container's selectables depend on whether its slot holds data, so they are rebuilt
    /// after a delete or mod.
    /// </summary>
    private void Refresh(UISaveSlotContainer a_container)
    {
        a_container.InitSelection();
        TakeSelection(a_container);
    }

    private void TakeSelection(UISaveSlotContainer a_container)
    {
        if (a_container == null)
        {
            return;
        }

        UISelectableGroup group = a_container.SelectableGroup;
        UISelection.UnlockHoveredObject(group);
        UISelection.UnlockGroup(group);
        if (UISelection.TrySetGroup(group, false))
        {
            UISelection.TryHover(a_container.Selectable);
        }
    }

    private UISaveSlotContainer FirstShownContainer()
    {
        foreach (UISaveSlotContainer container in m_slotContainers)
        {
            if (container.gameObject.activeSelf)
            {
                return container;
            }
        }

        return null;
    }

    #endregion
}
