/*
 * Hosts the boss-battle loadout screen. It owns the inventory slots, selection groups, menus and
 * containers that the loadout states reach through it, and it runs those states on its state
 * machine. Awake registers the static instance and initialises the machine; Start registers every
 * slot's selectable and parks the machine in the closed state. Open stores a completion callback,
 * clears StartGame and pushes the In state. Close is reached when the Out state is entered; it
 * saves the player's deck, loadout and challenge, returns the challenge cards and reports
 * StartGame to that callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBossLoadout : MonoBehaviour
{
    [SerializeField]
    private UIBossLoadoutStateMachine m_stateMachine;

    [SerializeField]
    private UISelectableGroup m_selectableGroup;

    [SerializeField]
    private UISelectableGroup m_slotSelectableGroup;

    [SerializeField]
    private Menu m_inspectMenu;

    [SerializeField]
    private CardInfoPanel m_inspectCardInfoPanel;

    [SerializeField]
    private CardContainerLayout m_zoomLayoutPrefab;

    [SerializeField]
    private UIInventorySlot m_2HWeaponSlot;

    [SerializeField]
    private UIInventorySlot m_shieldSlot;

    [SerializeField]
    private UIInventorySlot m_artifactSlot;

    [SerializeField]
    private UIInventorySlot m_armourSlot;

    [SerializeField]
    private UIInventorySlot m_helmSlot;

    [SerializeField]
    private UIInventorySlot m_1HWeaponSlot;

    [SerializeField]
    private UIInventorySlot m_DWWeaponSlot;

    [SerializeField]
    private CardContainer m_stackContainerPrefab;

    [SerializeField]
    private CardContainer m_cardPoolContainer;

    [SerializeField]
    private Menu m_menu;

    [SerializeField]
    private Transition m_browserUITransition;

    [SerializeField]
    private UIInventoryBrowserButton m_browserLeftButton;

    [SerializeField]
    private UIInventoryBrowserButton m_browserRightButton;

    [SerializeField]
    private Transform m_slotsTransform;

    [SerializeField]
    private Transform m_slotsPositionTop;

    [SerializeField]
    private Transform m_slotsPositionCentre;

    [Header("Inventory Summaries")] [SerializeField]
    private InventoryCardSummary m_InventorySummaryPrefab;

    [SerializeField]
    private Transform m_InventorySummaryContainer;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy only if it still refers to this object, so destroying
    /// an older instance does not wipe a newer one.
    /// </summary>
    private static UIBossLoadout m_instance;

    private CardContainer m_returnContainer;

    /// <summary>
    /// Slot picked in the category state; that state clears it on each TransitionIn and uses it to
    /// choose the default selection.
    /// </summary>
    private UIInventorySlot m_activeSlot;

    private Card m_inspectedCard;

    /// <summary>
    /// Stored by Open and invoked once by Close with the StartGame flag.
    /// </summary>
    private Action<bool> m_callback;

    public static UIBossLoadout Instance { get { return m_instance; } }
    public UIBossLoadoutStateMachine StateMachine { get { return m_stateMachine; } }

    public UIInventorySlot ActiveSlot
    {
        get
        {
            return m_activeSlot;
        }

        set
        {
            m_activeSlot = value;
        }
    }

    public Card InspectedCard
    {
        get
        {
            return m_inspectedCard;
        }

        set
        {
            m_inspectedCard = value;
        }
    }

    public UISelectableGroup SelectableGroup
    {
        get
        {
            return m_selectableGroup;
        }
    }

    public UISelectableGroup SlotSelectableGroup
    {
        get
        {
            return m_slotSelectableGroup;
        }
    }

    public Menu InspectMenu
    {
        get
        {
            return m_inspectMenu;
        }
    }

    public CardInfoPanel InspectCardInfoPanel
    {
        get
        {
            return m_inspectCardInfoPanel;
        }
    }

    public CardContainerLayout ZoomLayoutPrefab
    {
        get
        {
            return m_zoomLayoutPrefab;
        }
    }

    public Menu Menu
    {
        get
        {
            return m_menu;
        }
    }

    public SelectionNavBar NavBar
    {
        get
        {
            return UI2D.Instance.PrimaryNavBar;
        }
    }

    public Transition BrowserUITransition
    {
        get
        {
            return m_browserUITransition;
        }
    }

    public UIInventoryBrowserButton BrowserLeftButton
    {
        get
        {
            return m_browserLeftButton;
        }
    }

    public UIInventoryBrowserButton BrowserRightButton
    {
        get
        {
            return m_browserRightButton;
        }
    }
    public CardContainer ReturnContainer
    {
        get
        {
            return m_returnContainer;
        }

        set
        {
            m_returnContainer = value;
        }
    }

    public SimpleState ActiveState
    {
        get
        {
            return m_stateMachine.ActiveState;
        }
    }

    public InventoryCardSummary InventoryCardSummary
    {
        get
        {
            return m_InventorySummaryPrefab;
        }
    }

    public Transform InventoryCardContainer
    {
        get
        {
            return m_InventorySummaryContainer;
        }
    }

    public Transform SlotsTransform
    {
        get
        {
            return m_slotsTransform;
        }
    }

    public Transform SlotsPositionTop
    {
        get
        {
            return m_slotsPositionTop;
        }
    }

    public Transform SlotsPositionCentre
    {
        get
        {
            return m_slotsPositionCentre;
        }
    }

    public CardContainer CardPoolContainer
    {
        get
        {
            return m_cardPoolContainer;
        }
    }

    /// <summary>
    /// Cleared by Open and set to true only by the category state's start action; Close passes it
    /// to the callback, where true means start was chosen rather than back.
    /// </summary>
    public bool StartGame
    {
        get; set;
    }

    /// <summary>
    /// Yields the seven slots in a fixed order with the two-handed weapon slot first, and the
    /// category state takes First() of this as its fallback default selection. The iterator runs
    /// anew on each access.
    /// </summary>
    public IEnumerable<UIInventorySlot> Slots
    {
        get
        {
            yield return m_2HWeaponSlot;
            yield return m_1HWeaponSlot;
            yield return m_shieldSlot;
            yield return m_DWWeaponSlot;
            yield return m_artifactSlot;
            yield return m_armourSlot;
            yield return m_helmSlot;
        }
    }

    private void Awake()
    {
        m_instance = this;
        m_stateMachine.Init(this);
    }

    private void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    /// <summary>
    /// Each slot's container selectable joins the slot group here, before any state uses that
    /// group.
    /// </summary>
    private void Start()
    {
        foreach (UIInventorySlot slot in Slots)
        {
            SlotSelectableGroup.Add(slot.Container.Selectable);
        }

        // Wait for Open().
        StateMachine.Push<UIBossLoadoutState_Closed>();
    }

    /// <summary>
    /// Blocks further selection of the card and asks the boss battle helper to equip it for the
    /// current challenge. A failed equip throws ArgumentOutOfRangeException without calling the
    /// callback; a successful one passes true to the callback.
    /// </summary>
    public void LoadoutEquipment(EquipmentCard a_equipmentCard, Action<bool> a_callback)
    {
        UISelection.BlockSelection(a_equipmentCard.Selectable);

        BossBattleHelper challengeHelper = BossBattleHelper.Instance;
        if (!challengeHelper.EquipCard(Challenge.Instance, a_equipmentCard, true))
        {
            throw new ArgumentOutOfRangeException();
        }

        if (a_callback != null)
        {
            a_callback(true);
        }
    }

    /// <summary>
    /// Weapons are routed by handedness to the two-handed, one-handed or dual-wield slot, and each
    /// other category maps to one slot. Any category or handedness outside these cases throws
    /// ArgumentOutOfRangeException. The category state uses this to pick each pool card's
    /// destination container.
    /// </summary>
    public UIInventorySlot GetEquipmentSlot(EquipmentCard a_card)
    {
        Equipment.EquipmentType equipmentType = a_card.EquipmentCategory;
        WeaponRef weaponRef = a_card.Equipment as WeaponRef;

        switch (equipmentType)
        {
            case Equipment.EquipmentType.Weapon:
                switch (weaponRef.Handedness)
                {
                    case Handedness.TwoHanded:
                        return m_2HWeaponSlot;
                    case Handedness.OneHanded:
                        return m_1HWeaponSlot;
                    case Handedness.DualWielding:
                        return m_DWWeaponSlot;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            case Equipment.EquipmentType.Shield:
                return m_shieldSlot;
            case Equipment.EquipmentType.Armour:
                return m_armourSlot;
            case Equipment.EquipmentType.Helm:
                return m_helmSlot;
            case Equipment.EquipmentType.Artifact:
                return m_artifactSlot;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public void RefreshBrowserButtons(int a_leftCounter, int a_rightCounter)
    {
        RefreshBrowserButton(BrowserLeftButton, a_leftCounter);
        RefreshBrowserButton(BrowserRightButton, a_rightCounter);
    }

    /// <summary>
    /// A counter above zero shows the button with that count, and zero or less hides it. For
    /// example, RefreshBrowserButtons(0, 3) hides the left button and shows the right one with 3.
    /// </summary>
    private void RefreshBrowserButton(UIInventoryBrowserButton a_button, int a_counter)
    {
        if (a_counter > 0)
        {
            a_button.Show();
            a_button.Counter = a_counter;
        }
        else
        {
            a_button.Hide();
        }
    }

    public void Open(Action<bool> a_callback)
    {
        // Cleared before any state runs, so a flag from an earlier session cannot reach this
        // session's callback.
        StartGame = false;
        m_stateMachine.OnOpen();
        m_callback = a_callback;
        m_stateMachine.Push<UIBossLoadoutState_In>();
    }

    public void Close()
    {
        Player.Instance.SaveDeckCardSet();
        Player.Instance.SaveLoadoutCardSet();
        Challenge.SaveToProfile(Challenge.Instance);
        ProfileManager.Instance.SaveAsync(true);

        // The loop relies on each Back call taking the top card out of the challenge container,
        // which the In state filled by dealing the challenge card into it.
        while (DeckBuilder.Instance.ChallengeContainer.Cards.Count > 0)
        {
            Card card = DeckBuilder.Instance.ChallengeContainer.TopCard;
            card.Back();
        }

        // Removes the camera that the In state added.
        CardCamera.Instance.Remove(CardCamera.Instance.DeckBuilderCamera, 0f);

        if (m_callback != null)
        {
            m_callback(StartGame);
        }
    }
}
