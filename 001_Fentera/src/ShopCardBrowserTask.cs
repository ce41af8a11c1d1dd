/*
 * Shows the shop stock as a card choice sorted by price. The player can inspect one card at a time
 * in a zoom view, and the chosen card, or null, is written to a blackboard parameter. Control runs
 * through callbacks: OnExecute sets up the choice, OnChoiceSetup pushes the shop menu, and
 * OnChoiceSelected opens the zoom. The zoom's cancel deals the card back into the strip. The
 * zoom's confirm and the browser's back both go through OnChoiceComplete. That method tears down
 * the UI, copies the unpicked cards out and ends the action. The UI string library stays nested in
 * the owner's library from setup until then.
 */
using System.Collections.Generic;
using System.Linq;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Shop")]
[Name("Card Browser")]
public class ShopCardBrowserTask : ActionTask
{
    /// <summary>
    /// Set in OnExecute and read by every later callback, which therefore all rely on OnExecute
    /// having run.
    /// </summary>
    private CardChoice m_cardChoice;

    [SerializeField]
    [HideInInspector]
    public BBParameter<List<CardLink>> m_stock = new BBParameter<List<CardLink>>();

    [SerializeField]
    [HideInInspector]
    public BBParameter<CardLink> m_selectedCard = new BBParameter<CardLink>();

    [SerializeField]
    [HideInInspector]
    public BBParameter<List<CardLink>> m_remainingCards = new BBParameter<List<CardLink>>();

    [SerializeField]
    public BBParameter<StringLink> m_navBarText = new BBParameter<StringLink>();

    [SerializeField]
    public BBParameter<StringLink> m_transactionButtonText = new BBParameter<StringLink>();

    [SerializeField]
    public BBParameter<bool> m_allowBack = new BBParameter<bool>(true);

    /// <summary>
    /// The owning system must implement IStringLibraryOwner; otherwise the as cast yields null.
    /// </summary>
    private StringLibrary StringLibrary
    {
        get
        {
            return (ownerSystem as IStringLibraryOwner).StringLibrary;
        }
    }

    protected override string info
    {
        get
        {
            return "Browse Shop stock in " + m_stock;
        }
    }

    protected override void OnExecute()
    {
        Shop shop = Encounter.Instance.Shop;
        m_cardChoice = UI3D.Instance.CardChoice;

        // With no stock, the UI is skipped and the selection is cleared before ending.
        if (m_stock.value.Count > 0)
        {
            // When back is not allowed, both the cancel and fallthrough-cancel actions stay null.
            System.Action<UISelectable> cancelAction = null;
            if (m_allowBack.value)
            {
                cancelAction = OnChoiceCancelled;
            }

            // Nested so UI strings resolve through the context library handed to the choice;
            // OnChoiceComplete removes it.
            StringLibrary.AddNestedLibrary(UIManager.StringLibrary);

            //Set NavBar Text
            IStringLibraryReader navBarText = m_navBarText.value;
            // Falls back to the shop's own navbar text when the parameter is unset or has no key.
            if (navBarText == null || !navBarText.HasKey)
            {
                navBarText = shop.GetNavbarText();
            }

            // Sorted ascending by purchase value: stock worth 30, 10 and 20 is shown as 10, 20,
            // 30. Every stock card must implement IPurchasable, or the cast throws.
            IOrderedEnumerable<Card> orderedStock = m_stock.value.Resolve().OrderBy(c => ((IPurchasable)c).Value);

            CardChoice.ChoiceData choiceData = new CardChoice.ChoiceData()
            {
                cards = orderedStock.ToList(),
                text = navBarText,
                contextStringLibrary = StringLibrary,
                continueAction = OnChoiceSelected,
                continueText = UIStrings.Instance.Inspect,
                cancelAction = cancelAction,
                cancelText = UIStrings.Instance.Back,
                fallthroughCancelAction = cancelAction,
                fallthroughCancelText = UIStrings.Instance.Back
            };

            m_cardChoice.SetupChoice(choiceData, OnChoiceSetup);
        }
        else
        {
            m_selectedCard.value = null;
            EndAction();
        }
    }

    private void OnChoiceSetup()
    {
        MenuManager.Instance.Push(UIShop.Instance.Menu);
        UIShop.Instance.InitValues(m_cardChoice.Browser);
    }

    private void OnChoiceSelected(UISelectable a_selectable)
    {
        // Shop values are cleared while the examine menu is shown; ExamineChoice_CancelComplete
        // restores them with UpdateValues.
        UIShop.Instance.CleanupValues();

        MenuManager.Instance.Push(UIShop.Instance.ExamineMenu);

        Card card = a_selectable.GetComponent<Card>();

        UI3D.Instance.DarkenStrip(true);
        Player.Instance.SeeCard(card);

        //set the tooltip
        if (card is EquipmentCard || card is ModifierCard)
            UI2D.Instance.NewCardInfoPanel.Set(card, 0);

        // Blocks selection on the chosen card while it is zoomed.
        UISelection.BlockSelection(a_selectable);

        System.Action<Card> confirmAction = null;
        IStringLibraryReader confirmText = null;
        // Confirm is offered only when the shop can transact this card; otherwise the zoom has
        // only Back. Custom button text falls back to the shop's text the same way as the navbar.
        if (Encounter.Instance.Shop.CanTransact(card as IPurchasable))
        {
            confirmAction = ExamineChoice_Confirm;

            confirmText = m_transactionButtonText.value;
            if (confirmText == null || !confirmText.HasKey)
            {
                confirmText = Encounter.Instance.Shop.GetButtonText();
            }
        }

        CardZoom.ZoomData zoomData = new CardZoom.ZoomData()
        {
            Card = card,
            ConfirmAction = confirmAction,
            ConfirmText = confirmText,
            CancelAction = ExamineChoice_Cancel,
            CancelText = UIStrings.Instance.Back
        };
        UI3D.Instance.CardZoom.Zoom(zoomData);
    }

    private void ExamineChoice_Confirm(Card a_card)
    {
        MenuManager.Instance.Pop(UIShop.Instance.ExamineMenu.Priority);
        UI2D.Instance.NewCardInfoPanel.Set(null, 0);

        // Stored as a CardLink so the blackboard holds a link, not the Card component itself.
        m_selectedCard.value = new CardLink(a_card);

        OnChoiceComplete();
    }

    private void ExamineChoice_Cancel(Card a_card)
    {
        UISelection.BlockSelection(a_card.Selectable);
        MenuManager.Instance.Pop(UIShop.Instance.ExamineMenu.Priority);
        UI2D.Instance.NewCardInfoPanel.Set(null, 0);

        // Deals the card back to the index it was last removed from, which keeps the strip order.
        // Selection is restored only in the deal's completion callback.
        Card.Deal(a_card, m_cardChoice.Container, m_cardChoice.Container.LastRemovedIndex, ((c, cc) =>
        {
            ExamineChoice_CancelComplete(c);
        }));

        UI3D.Instance.DarkenStrip(false);
    }

    private void ExamineChoice_CancelComplete(Card a_card)
    {
        UIShop.Instance.UpdateValues();

        UISelectable selectable = a_card.Selectable;
        // SelectableInMotion is forced true while the selection group is re-targeted, then set
        // back to its earlier value.
        bool nextInMotion = selectable.SelectableInMotion;
        selectable.SelectableInMotion = true;

        UISelectableGroup choiceSelectableGroup = m_cardChoice.SelectableGroup;

        UISelection.UnlockHoveredObject((IUISelectionObject)choiceSelectableGroup);
        UISelection.UnlockGroup((IUISelectionObject)choiceSelectableGroup);

        // The choice group is locked again only if the container's group became the current
        // selection group.
        if (UISelection.TrySetGroup(m_cardChoice.Container.SelectableGroup))
        {
            UISelection.LockGroup((IUISelectionObject)choiceSelectableGroup, choiceSelectableGroup);
        }

        selectable.SelectableInMotion = nextInMotion;
    }

    private void OnChoiceCancelled(UISelectable a_selectable)
    {
        m_selectedCard.value = null;
        OnChoiceComplete();
    }

    private void OnChoiceComplete()
    {
        UIShop.Instance.Cleanup();

        MenuManager.Instance.Pop(UIShop.Instance.Menu.Priority);
        UISelection.BlockSelection(m_cardChoice.SelectableGroup);
        List<Card> remainingCards = m_cardChoice.EndChoice();

        // The remaining list is refilled in place, and only when the blackboard supplies one.
        if (m_remainingCards.value != null)
        {
            m_remainingCards.value.Clear();
            for (int i = 0; i < remainingCards.Count; i++)
            {
                m_remainingCards.value.Add(new CardLink(remainingCards[i]));
            }
        }

        // Undoes the nesting added in OnExecute.
        StringLibrary.RemoveNestedLibtrary(UIManager.StringLibrary);

        EndAction();
    }
}
