/*
 * Represents a blessing or curse card that equips a modifier on the player. Activation shows the
 * card centred in CardZoom, first pushing the activation menu when that menu is not already
 * current at its priority. On confirm the card is equipped through PlayerModifiers, any menu it
 * pushed is popped, and activation ends. Loadout activation equips the card and marks it seen
 * without a zoom, and releasing an equipped card to anywhere but the inventory unequips it first.
 * As a purchasable it is priced in the player's fame.
 */
using System;
using System.Collections.Generic;
using Fentera;
using Fentera.Data;
using UnityEngine;


public class ModifierCard : Card, IPurchasable, IMetaModifierOwner, IModifierOwner
{
    /// <summary>
    /// True only while this card has pushed the activation menu in OnActivate and not yet popped
    /// it.
    /// </summary>
    private bool m_isActivationMenuOwner;

    /// <summary>
    /// Declared as flags, but each switch here handles only the single values: a combined value
    /// such as 3 gives an empty sting and makes CardType, CardTypeString and SimpleTypeDesc throw.
    /// </summary>
    [Flags]
    public enum ModifierType
    {
        Blessing = (1 << 0),
        Curse = (1 << 1)
    }

    [SerializeField]
    private ModifierType m_type = ModifierType.Blessing;
    [SerializeField]
    private CardData m_cardData;
    [SerializeField]
    private List<MetaModifier> m_metaModifiers = new List<MetaModifier>();
    [SerializeField]
    private ModifierRef m_modifier;
    [SerializeField]
    private Int32 m_value;

    public override CardData CardData
    {
        get { return m_cardData; }
        protected set { m_cardData = value; }
    }

    protected override string Sting
    {
        get
        {
            var sting = base.Sting;
            if (!string.IsNullOrEmpty(sting))
            {
                return sting;
            }

            switch (Type)
            {
                case ModifierType.Blessing:
                    return "sting_blessing";
                case ModifierType.Curse:
                    return "sting_curse";
                default:
                    return string.Empty;
            }
        }
    }

    public override IStringLibraryReader SimpleTypeDesc
    {
        get
        {
            switch (Type)
            {
                case ModifierType.Blessing:
                    return GlobalStrings.Instance.Blessing;
                case ModifierType.Curse:
                    return GlobalStrings.Instance.Curse;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    public override object[] DetailedTypeDescParams
    {
        get
        {
            // Always a single parameter: the blessing or curse label, read from the global
            // library.
            return new object[]
            {
                new StringReaderParam(SimpleTypeDesc, GlobalStringLibrary.Instance), 
            };
        }
    }

    public override CardType CardType
    {
        get
        {
            switch (m_type)
            {
                case ModifierType.Blessing:
                    return CardType.Blessing;
                case ModifierType.Curse:
                    return CardType.Curse;
                default:
                    throw new NotSupportedException();
            }
        }
    }

    public override IStringLibraryReader CardTypeString
    {
        get
        {
            switch (m_type)
            {
                case ModifierType.Blessing:
                    return GlobalStrings.Instance.Blessing;
                case ModifierType.Curse:
                    return GlobalStrings.Instance.Curse;
                default:
                    throw new NotSupportedException();
            }
        }
    }

    public override bool AlwaysSeen
    {
        // Modifier cards are never seen by default; LoadoutActivate marks them seen through
        // Player.SeeCard.
        get { return false; }
    }

    public ModifierType Type
    {
        get { return m_type; }
        set { m_type = value; }
    }

    public Boolean IsEquipped
    {
        // Membership is checked against the player's modifier data rather than against a field on
        // this card.
        get { return Modifiers.Contains(Player.Instance.ModifiersData, this); }
    }
    public override void ReleaseFromPlayer(CardContainer a_targetContainer, System.Action<Card> a_callback)
    {
        // An equipped modifier leaving for any container other than the inventory is unequipped
        // first, and the callback receives the card handed back by Unequip; the base release does
        // not run on that path.
        if (IsEquipped && a_targetContainer != DeckManager.Instance.InventoryContainer)
        {
            PlayerModifiers.Unequip(this, null, (c, cc) =>
            {
                a_callback(c);
            });
        }
        else
        {
            base.ReleaseFromPlayer(a_targetContainer, a_callback);
        }
    }

    // Methods -------------------------------------------------------------
    public override void LoadoutActivate()
    {
        PlayerModifiers.Equip(this, null);
        Player.Instance.SeeCard(this);
    }


    protected override void OnActivate(Action<Card> a_callback)
    {
        var menuManager = MenuManager.Instance;

        // Compares against the menu showing at the activation menu's priority; only when it
        // differs does this card push the menu and become responsible for popping it.
        var currentGameMenu = MenuManager.Instance.CurrentMenu(menuManager.ActivationMenu.Priority);
        m_isActivationMenuOwner = currentGameMenu != menuManager.ActivationMenu;

        if (m_isActivationMenuOwner)
        {
            menuManager.Push(menuManager.ActivationMenu);
        }

        CardZoom.ZoomData data = new CardZoom.ZoomData
        {
            Card = this,
            EventType = typeof(Fentera.CardEventAddCardToEncounter),
            ConfirmAction = delegate(Card c)
            {
                OnConfirmActivate(c as ModifierCard, a_callback);
            },
            ConfirmText = UIStrings.Instance.Continue,
            InfoPanel = UI2D.Instance.NewCardInfoPanel,
            Position = CardZoom.PositionType.Centre,
            Sting = Sting
        };

        UI3D.Instance.CardZoom.Zoom(data);
    }

    void OnConfirmActivate(ModifierCard a_card, Action<Card> a_callback)
    {
        if (a_card != null)
        {
            // Selection is blocked before equipping; a null card skips straight to cleanup.
            UISelection.BlockSelection(a_card.Selectable);

            PlayerModifiers.Equip(a_card, (c, cc) =>
            {
                OnActivateHandled(a_callback);
            });
        }
        else
        {
            OnActivateHandled(a_callback);
        }
    }

    private void OnActivateHandled(Action<Card> a_callback)
    {
        if (m_isActivationMenuOwner)
        {
            // The flag is cleared before the pop, so a repeated call cannot pop a second menu; the
            // pop uses Primary priority.
            m_isActivationMenuOwner = false;

            var menuManager = MenuManager.Instance;
            menuManager.Pop(MenuManager.StackPriority.Primary);
        }

        EndActivate(a_callback);
    }

    // IMetaModifierOwner ------------------------------------------------------
    public List<MetaModifier> MetaModifiers
    {
        // Returns the card's own list, so callers that edit it change this card.
        get { return m_metaModifiers; }
    }

    // IPurchasable ------------------------------------------------------------
    public Stat<int> Stat
    {
        // Modifier purchases are priced in the player's fame.
        get { return Player.Instance.Fame; }
    }

    public int Value
    {
        get { return m_value; }
    }

    public ModifierRef Modifier
    {
        get { return m_modifier; }
        set { m_modifier = value; }
    }
}
