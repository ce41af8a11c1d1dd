/*
 * Runs the inventory screen as a singleton. Awake registers the instance and initialises the state
 * machine. Start adds each slot's container to the slot selectable group with a darken rule, then
 * pushes the closed state. Most members expose scene references for the states. TryEquip runs a
 * chain of callbacks: an occupied non-ring slot's card is unequipped and reserved, then the new
 * card is unreserved and equipped. A shield that can only be readied is recorded as the last
 * shield instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIInventory : MonoBehaviour
{
    [SerializeField]
    private UIInventoryStateMachine m_stateMachine = null;
    [SerializeField]
    private UISelectableGroup m_selectableGroup = null;
    [SerializeField]
    private UISelectableGroup m_slotSelectableGroup = null;

    [SerializeField]
    private UIInventorySlot m_weaponSlot = null;
    [SerializeField]
    private UIInventorySlot m_shieldSlot = null;
    [SerializeField]
    private UIInventorySlot m_artifactSlot = null;
    [SerializeField]
    private UIInventorySlot m_armourSlot = null;
    [SerializeField]
    private UIInventorySlot m_helmSlot = null;
    [SerializeField]
    private UIInventorySlot m_ringSlot = null;
    [SerializeField]
    private UIInventorySlot m_modifierSlot = null;
    [SerializeField]
    private CardContainer m_enemyContainer = null;
    [SerializeField]
    private CardContainer m_zoomContainer = null;
    [SerializeField]
    private Menu m_menu = null;
    [SerializeField]
    private Transition m_browserUITransition = null;

    [SerializeField]
    private UIInventoryBrowserButton m_browserLeftButton = null;
    [SerializeField]
    private UIInventoryBrowserButton m_browserRightButton = null;

    [SerializeField]
    private Transform m_slotsTransform = null;
    [SerializeField]
    private Transform m_slotsPositionTop = null;
    [SerializeField]
    private Transform m_slotsPositionCentre = null;

    [Header("Inventory Summaries")]
    [SerializeField]
    private InventoryCardSummary m_InventorySummaryPrefab = null;
    [SerializeField]
    private Transform m_InventorySummaryContainer = null;

    [SerializeField]
    private LightingPreset m_defaultLightingPreset = null;
    [SerializeField]
    private LightingPreset m_focusLightingPreset = null;

    /// <summary>
    /// This is static, so Instance reaches only the most recently awakened inventory.
    /// </summary>
    private static UIInventory m_instance = null;

    private CardContainer m_returnContainer = null;
    private UIInventorySlot m_activeSlot = null;

    private Card m_inspectedCard = null;

    public static UIInventory Instance { get { return m_instance; } }

    public UIInventoryStateMachine StateMachine { get { return m_stateMachine; } }

    public UIInventorySlot ActiveSlot { get { return m_activeSlot; } set { m_activeSlot = value; } }
    public Card InspectedCard { get { return m_inspectedCard; } set { m_inspectedCard = value; } }

    public UISelectableGroup SelectableGroup { get { return m_selectableGroup; } }
    public UISelectableGroup SlotSelectableGroup { get { return m_slotSelectableGroup; } }

    public UIInventorySlot ModifierSlot { get { return m_modifierSlot; } }
    public CardContainer ZoomContainer { get { return m_zoomContainer; } }

    public Menu Menu { get { return m_menu; } }
    /// <summary>
    /// The nav bar is not stored here; each read goes to the UI2D singleton.
    /// </summary>
    public SelectionNavBar NavBar { get { return UI2D.Instance.InventoryNavBar; } }
    public Transition BrowserUITransition { get { return m_browserUITransition; } }

    public UIInventoryBrowserButton BrowserLeftButton { get { return m_browserLeftButton; } }
    public UIInventoryBrowserButton BrowserRightButton { get { return m_browserRightButton; } }

    public CardContainer ReturnContainer { get { return m_returnContainer; } set { m_returnContainer = value; } }

    public SimpleState ActiveState { get { return m_stateMachine.ActiveState; } }

    /// <summary>
    /// This returns the summary prefab, which UIInventorySlot uses as the pool key when it takes
    /// summaries.
    /// </summary>
    public InventoryCardSummary InventoryCardSummary { get { return m_InventorySummaryPrefab; } }
    /// <summary>
    /// This is the parent transform that pooled summaries are placed under.
    /// </summary>
    public Transform InventoryCardContainer { get { return m_InventorySummaryContainer; } }

    public CardContainer EnemyContainer { get { return m_enemyContainer; } }

    public  Transform SlotsTransform { get { return m_slotsTransform; } }
    public  Transform SlotsPositionTop { get { return m_slotsPositionTop; } }
    public  Transform SlotsPositionCentre { get { return m_slotsPositionCentre; } }

    public  LightingPreset DefaultLightingPreset { get { return m_defaultLightingPreset; } }

    /// <summary>
    /// Yields the seven slots in a fixed order, with the modifier slot last. Start and
    /// RefreshCardTemplates both walk this sequence.
    /// </summary>
    public IEnumerable<UIInventorySlot> Slots
    {
        get
        {
            yield return m_weaponSlot;
            yield return m_shieldSlot;
            yield return m_artifactSlot;
            yield return m_armourSlot;
            yield return m_helmSlot;
            yield return m_ringSlot;
            yield return ModifierSlot;
        }
    }

    /// <summary>
    /// Yields each slot's container, then the enemy and zoom containers, nine in all.
    /// </summary>
    public IEnumerable<CardContainer> Containers
    {
        get
        {
            foreach (UIInventorySlot slot in Slots)
            {
                yield return slot.Container;
            }
            yield return m_enemyContainer;
            yield return m_zoomContainer;
        }
    }

    private void Awake()
    {
        m_instance = this;
        // The state machine receives this inventory in Awake, so it is ready before Start pushes
        // the first state.
        m_stateMachine.Init(this);
    }

    private void OnDestroy()
    {
        // Clears the static only if it still points here, so destroying an older inventory does
        // not wipe a newer one.
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    private void Start()
    {
        foreach (UIInventorySlot slot in Slots)
        {
            SlotSelectableGroup.Add(slot.Container.Selectable);
            // CheckDarken is added as a darken condition on every slot container, so it is judged
            // for each card those containers hold.
            slot.Container.DarkenConditions.Add(CheckDarken);
        }

        // Start runs after every Awake, so the state machine is already initialised when the
        // closed state is pushed.
        StateMachine.Push<UIInventoryState_Closed>();
    }

    /// <summary>
    /// Returns false for equipment that is equipped or that the player can equip, and for modifier
    /// and utility cards. Every other card returns true, including equipment that can't be
    /// equipped. A null card also returns true, because the cast gives null and both type tests
    /// fail.
    /// </summary>
    private bool CheckDarken(Card a_card)
    {
        EquipmentCard equipCard = a_card as EquipmentCard;
        if (equipCard != null)
        {
            if (Inventory.IsEquipped(Player.Instance.InventoryData, equipCard))
            {
                return false;
            }
            if (Inventory.CanEquip(Player.Instance.InventoryData, equipCard))
            {
                return false;
            }
        }
        if (a_card is ModifierCard || a_card is UtilityCard)
        {
            return false;
        }

        return true;
    }

    // Refresh card templates and darken, this allows us to see any template effects and change the
    // visuals appropriately
    public void RefreshCardTemplates()
    {
        foreach(UIInventorySlot slot in Slots)
        {
            slot.RefreshCardTemplates();
        }
    }

    // This will try and equip the card and manage all the transitions
    public void TryEquip(EquipmentCard a_equipmentCard, System.Action<bool> a_callback)
    {
        // The card's selection is blocked before any branch runs, including the branches that
        // fail.
        UISelection.BlockSelection(a_equipmentCard.Selectable);

        Inventory.Data playerData = Player.Instance.InventoryData;
        if (Inventory.CanEquip(playerData, a_equipmentCard))
        {
            // Rings skip the unequip step. For any other category, the card equipped in that
            // category is unequipped over 0.5 s and then reserved before the new card goes in.
            if (a_equipmentCard.EquipmentCategory != Equipment.EquipmentType.Ring)
            {
                EquipmentCard cardToUnequip = Inventory.GetEquippedCard(playerData, a_equipmentCard.EquipmentCategory);
                if (cardToUnequip != null)
                {
                    PlayerEquipment.Unequip(cardToUnequip, false, (c, cc) =>
                    {
                        // The unequip callback's card is cast back to EquipmentCard for the
                        // reserve step.
                        TryEquip_OnUnequip(c as EquipmentCard, a_equipmentCard, a_callback);
                    }, 0.5f);
                }
                else
                {
                    Equip(a_equipmentCard, a_callback);
                }
            }
            else
            {
                Equip(a_equipmentCard, a_callback);
            }
        }
        else if (Inventory.CanReady(playerData, a_equipmentCard) &&
            a_equipmentCard.EquipmentCategory == Equipment.EquipmentType.Shield)
        {
            // A shield that can't be equipped but can be readied is only recorded as the last
            // shield. The callback reports success with no equip animation.
            Inventory.SetLastShield(playerData, a_equipmentCard.Equipment as ShieldRef, a_equipmentCard);
            a_callback(true);
        }
        else
        {
            // Anything else reports failure straight away.
            a_callback(false);
        }

        // Templates are refreshed whatever branch was taken, so darkening follows the new
        // inventory data.
        RefreshCardTemplates();
    }

    /// <summary>
    /// Second step when a card was displaced: only after the old card is reserved does the new card
    /// get equipped.
    /// </summary>
    private void TryEquip_OnUnequip(EquipmentCard a_cardToUnequip, EquipmentCard a_equipmentCard, System.Action<bool> a_callback)
    {
        PlayerEquipment.Reserve(a_cardToUnequip, (c, cc) =>
        {
            Equip(a_equipmentCard, a_callback);
        });
    }

    /// <summary>
    /// Captures the container of the equipped shield before anything moves, and passes it twice to
    /// PlayerEquipment.Equip. It stays null when no shield is equipped.
    /// </summary>
    private void Equip(EquipmentCard a_equipmentCard, System.Action<bool> a_callback)
    {
        CardContainer shieldContainer = null;
        EquipmentCard shieldCard = Inventory.GetEquippedCard(Player.Instance.InventoryData,
            Equipment.EquipmentType.Shield);
        if (shieldCard != null)
        {
            shieldContainer = shieldCard.Container;
        }

        // equip effect
        a_equipmentCard.TriggerEquipEffect();

        // The card is unreserved first. Equip_OnUnreserve then equips it and reports success when
        // the 0.5 s equip completes.
        PlayerEquipment.Unreserve(a_equipmentCard, null, (c, cc) =>
        {
            Equip_OnUnreserve(c as EquipmentCard, shieldContainer, a_callback);
        });
    }

    private void Equip_OnUnreserve(EquipmentCard a_equipmentCard, CardContainer a_shieldContainer, System.Action<bool> a_callback)
    {
        PlayerEquipment.Equip(a_equipmentCard, null, a_shieldContainer, a_shieldContainer, (c, cc) =>
        {
            a_callback(true);
        }, 0.5f);
    }

    /// <summary>
    /// Maps each equipment type to its slot. Any other value throws ArgumentOutOfRangeException, so
    /// the modifier slot is reached only through ModifierSlot.
    /// </summary>
    public UIInventorySlot GetEquipmentSlot(Equipment.EquipmentType a_type)
    {
        UIInventorySlot slot = null;
        switch (a_type)
        {
            case Equipment.EquipmentType.Weapon: slot = m_weaponSlot; break;
            case Equipment.EquipmentType.Shield: slot = m_shieldSlot; break;
            case Equipment.EquipmentType.Armour: slot = m_armourSlot; break;
            case Equipment.EquipmentType.Helm: slot = m_helmSlot; break;
            case Equipment.EquipmentType.Artifact: slot = m_artifactSlot; break;
            case Equipment.EquipmentType.Ring: slot = m_ringSlot; break;
            default: throw new System.ArgumentOutOfRangeException();
        }
        return slot;
    }

    /// <summary>
    /// Each counter is the count for one side. For example, (0, 3) hides the left button and shows
    /// the right one labelled 3.
    /// </summary>
    public void RefreshBrowserButtons(int a_leftCounter, int a_rightCounter)
    {
        RefreshBrowserButton(BrowserLeftButton, a_leftCounter);
        RefreshBrowserButton(BrowserRightButton, a_rightCounter);
    }

    private void RefreshBrowserButton(UIInventoryBrowserButton a_button, int a_counter)
    {
        // A counter of zero or less hides the button instead of showing 0.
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

#region Forfeit
    
    private void Forfeit()
    {
    }

    private void Forfeit_OnStateChanged()
    {
    }

#endregion
}
