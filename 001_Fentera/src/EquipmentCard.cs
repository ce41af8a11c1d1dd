using System;
using System.Collections.Generic;
using Fentera;
using Fentera.Data;
using UnityEngine;

/// <summary>
/// A card that equips a weapon, shield, armour, helm, ring or artifact. Being equipped means being
/// in the player's inventory data, not in any one container.
/// </summary>
public class EquipmentCard : Card, IMetaModifierOwner, IShowcaseable
{
    public enum ActionType
    {
        HitUsingThis,
        KillUsingItem,
        KillUsingAnything,
        PlayerHit,
        Counter,
        Riposte,
        Reflect,
        BashBlock,
        ArmourBreak,
        ProneFinisher,
        AbilityUse
    }

    /// <summary>
    /// Whether a goal counts over every run (Global) or within one challenge run (Challenge).
    /// </summary>
    public enum EquipmentStatType
    {
        None,
        Global,
        Challenge
    }

    /// <summary>
    /// What the card must do in combat to unlock its token.
    /// </summary>
    [Serializable]
    public class TokenGoal
    {
        public ActionType Action = ActionType.HitUsingThis;
        public CreatureType Creature;
        public float Quantity;
        public EquipmentStatType GoalTime = EquipmentStatType.None;
        public StringLink UnlockDescription = new StringLink();

        /// <summary>
        /// No creature set matches any creature, including actions with no creature (-1).
        /// </summary>
        public bool MatchesCreature(int a_creatureId)
        {
            if ((int)Creature == 0)
            {
                return true;
            }
            return a_creatureId >= 0 && (((int)Creature) & a_creatureId) != 0;
        }
    }

    [SerializeField]
    private CardData m_cardData;

    [SerializeField]
    private EquipmentRef m_equipment;

    [SerializeField]
    private List<MetaModifier> m_metaModifiers = new List<MetaModifier>();

    [SerializeField]
    private int m_requiredFame;

    [SerializeField]
    private float m_defenceValue;

    /// <summary>
    /// -1 means unlimited uses.
    /// </summary>
    [SerializeField]
    private int m_artifactQuantity = -1;

    [SerializeField]
    private TokenGoal m_tokenUnlockGoal = new TokenGoal();

    [SerializeField]
    private string m_equipEffect = "equip";

    [SerializeField]
    private StringLink m_showcaseDescription = new StringLink();

    [SerializeField]
    private ShowcaseTheme m_showcaseTheme;

    private Ability m_ability;
    private float m_weaponDamageOffset;
    private float m_weaponSpeedOffset;
    private bool m_isActivationMenuOwner;

    public override CardData CardData
    {
        get { return m_cardData; }
        protected set { m_cardData = value; }
    }

    public override CardType CardType
    {
        get { return CardType.Equipment; }
    }

    public override bool AlwaysSeen
    {
        get { return false; }
    }

    public EquipmentRef Equipment
    {
        get { return m_equipment; }
    }

    public global::Equipment.EquipmentType EquipmentCategory
    {
        get { return m_equipment.Type; }
    }

    public List<MetaModifier> MetaModifiers
    {
        get { return m_metaModifiers; }
    }

    /// <summary>
    /// The ability of the spawned weapon or artifact, set when the inventory creates it.
    /// </summary>
    public Ability Ability
    {
        get { return m_ability; }
        set { m_ability = value; }
    }

    public float AbilityCooldown
    {
        get
        {
            AbilityRef abilityRef = m_equipment != null ? m_equipment.GetComponent<AbilityRef>() : null;
            return abilityRef != null ? abilityRef.Cooldown : 0.0f;
        }
    }

    public int ArtifactQuantity
    {
        get { return m_artifactQuantity; }
    }

    public int RequiredFame
    {
        get { return m_requiredFame; }
    }

    /// <summary>
    /// The player must have at least the required fame.
    /// </summary>
    public bool CanEquip
    {
        get { return m_requiredFame <= 0 || (Player.Instance != null && Player.Instance.Fame.Get() >= m_requiredFame); }
    }

    public float DefenceValue
    {
        get { return m_defenceValue; }
    }

    public bool IsEquipped
    {
        get { return Player.Instance != null && Inventory.IsEquipped(Player.Instance.InventoryData, this); }
    }

    public float ReplacementPriority
    {
        get
        {
            WeaponRef weaponRef = m_equipment as WeaponRef;
            if (weaponRef != null)
            {
                return WeaponDamage;
            }
            return m_equipment != null ? m_equipment.ReplacementPriority : 0.0f;
        }
    }

    public string ShowcaseId
    {
        get { return CardData.Id; }
    }

    public IStringLibraryReader ShowcaseTitle
    {
        get { return Title; }
    }

    public StringLibrary ShowcaseTitleStringLibrary
    {
        get { return StringLibrary; }
    }

    public IStringLibraryReader ShowcaseDescription
    {
        get { return m_showcaseDescription; }
    }

    public StringLibrary ShowcaseDescriptionStringLibrary
    {
        get { return StringLibrary; }
    }

    /// <summary>
    /// Null uses the showcase's default theme.
    /// </summary>
    public ShowcaseTheme ShowcaseTheme
    {
        get { return m_showcaseTheme; }
    }

    public TokenGoal TokenUnlockGoal
    {
        get { return m_tokenUnlockGoal; }
    }

    /// <summary>
    /// The weapon's damage plus any change made to it during the run.
    /// </summary>
    public float WeaponDamage
    {
        get
        {
            WeaponRef weaponRef = m_equipment as WeaponRef;
            return (weaponRef != null ? weaponRef.Damage : 0.0f) + m_weaponDamageOffset;
        }
        set
        {
            WeaponRef weaponRef = m_equipment as WeaponRef;
            m_weaponDamageOffset = value - (weaponRef != null ? weaponRef.Damage : 0.0f);
        }
    }

    public float WeaponSpeed
    {
        get
        {
            WeaponRef weaponRef = m_equipment as WeaponRef;
            return (weaponRef != null ? weaponRef.Speed : 0.0f) + m_weaponSpeedOffset;
        }
        set
        {
            WeaponRef weaponRef = m_equipment as WeaponRef;
            m_weaponSpeedOffset = value - (weaponRef != null ? weaponRef.Speed : 0.0f);
        }
    }

    /// <summary>
    /// Drops the changes made during a run, e.g. before and after a boss battle with borrowed
    /// equipment.
    /// </summary>
    public void ClearScratchData()
    {
        m_weaponDamageOffset = 0.0f;
        m_weaponSpeedOffset = 0.0f;
        m_ability = null;
    }

    public void TriggerEquipEffect()
    {
        TriggerEffect(m_equipEffect);
    }

    /// <summary>
    /// Called by the inventory once the card is in its slot; the card shows as equipped.
    /// </summary>
    public void OnEquip()
    {
        TriggerEffect("equipped_start");
    }

    /// <summary>
    /// Called by the inventory once the card has left its slot; the ability went with the
    /// equipment.
    /// </summary>
    public void OnUnequip()
    {
        TriggerEffect("equipped_stop");
        m_ability = null;
    }

    public override void ReleaseFromPlayer(CardContainer a_targetContainer, Action<Card> a_callback)
    {
        // An equipped card released anywhere but the inventory is unequipped first.
        if (IsEquipped && a_targetContainer != DeckManager.Instance.InventoryContainer)
        {
            PlayerEquipment.Unequip(this, null, false, (c, cc) =>
            {
                a_callback(c);
            });
        }
        else
        {
            base.ReleaseFromPlayer(a_targetContainer, a_callback);
        }
    }

    public override void LoadoutActivate()
    {
        if (Inventory.CanEquip(Player.Instance.InventoryData, this))
        {
            PlayerEquipment.Equip(this, null);
        }
        else
        {
            PlayerEquipment.Reserve(this, null);
        }
        Player.Instance.SeeCard(this);
    }

    protected override void OnActivate(Action<Card> a_callback)
    {
        MenuManager menuManager = MenuManager.Instance;
        m_isActivationMenuOwner = menuManager.CurrentMenu(menuManager.ActivationMenu.Priority) != menuManager.ActivationMenu;
        if (m_isActivationMenuOwner)
        {
            menuManager.Push(menuManager.ActivationMenu);
        }

        CardZoom.ZoomData data = new CardZoom.ZoomData
        {
            Card = this,
            EventType = typeof(CardEventAddCardToEncounter),
            ConfirmAction = delegate(Card c)
            {
                OnConfirmActivate(c as EquipmentCard, a_callback);
            },
            ConfirmText = UIStrings.Instance.Continue,
            InfoPanel = UI2D.Instance.NewCardInfoPanel,
            Position = CardZoom.PositionType.Centre,
            Sting = Sting
        };
        UI3D.Instance.CardZoom.Zoom(data);
    }

    /// <summary>
    /// The card is equipped when its slot allows it and reserved otherwise.
    /// </summary>
    private void OnConfirmActivate(EquipmentCard a_card, Action<Card> a_callback)
    {
        if (a_card == null)
        {
            OnActivateHandled(a_callback);
            return;
        }

        UISelection.BlockSelection(a_card.Selectable);
        if (Inventory.CanEquip(Player.Instance.InventoryData, a_card))
        {
            a_card.TriggerEquipEffect();
            PlayerEquipment.Equip(a_card, (c, cc) => OnActivateHandled(a_callback));
        }
        else
        {
            PlayerEquipment.Reserve(a_card, (c, cc) => OnActivateHandled(a_callback));
        }
    }

    private void OnActivateHandled(Action<Card> a_callback)
    {
        if (m_isActivationMenuOwner)
        {
            m_isActivationMenuOwner = false;
            MenuManager.Instance.Pop(MenuManager.StackPriority.Primary);
        }
        EndActivate(a_callback);
    }
}
