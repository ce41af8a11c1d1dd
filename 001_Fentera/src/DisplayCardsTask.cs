/*
 * Runs a card-choice step in a NodeCanvas graph: the cards in m_cards are laid out through UI3D's
 * CardChoice, and each click either counts as a pick at once or opens a CardZoom whose confirm and
 * back buttons lead to OnCardChosen or OnZoomCancel. Each picked card goes to the front of
 * m_selectedCards and is counted. It is then either handed to m_chosenActionTask as its agent or
 * dealt to the display container, and both paths continue in Next. Next ends the choice once
 * m_requiredCards picks are made or the container is empty, and otherwise re-enables selection on
 * what is left. OnChoicesComplete is reached from Next or the optional back button; it copies
 * leftover cards into m_remainingCards, detaches the nested UI string library added in OnExecute,
 * and ends the action.
 */
using Fentera.Data;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Random = UnityEngine.Random;

[Name("Display Cards")]
[Category("Card")]
public class DisplayCardsTask : ActionTask, ITaskHolder, ICardHolder
{
  /// <summary>
  /// Number of picks after which Next ends the choice; it is compared directly with
  /// m_choiceCounter.
  /// </summary>
  [SerializeField, HideInInspector] public BBParameter<int> m_requiredCards;
  [SerializeField, HideInInspector] public BBParameter<List<CardLink>> m_cards = new BBParameter<List<CardLink>>();
  /// <summary>
  /// When true, OnChoicesComplete empties the m_cards list after the action ends, so a second run
  /// on the same list ends at once unless the list is refilled.
  /// </summary>
  [SerializeField, HideInInspector] public bool m_clearList = true;
  /// <summary>
  /// Receives each chosen card at index 0, so the most recent pick comes first; nothing is recorded
  /// while the list value is null.
  /// </summary>
  [SerializeField, HideInInspector] public BBParameter<List<CardLink>> m_selectedCards = new BBParameter<List<CardLink>>();
  /// <summary>
  /// Receives the cards still in the choice container when it ends, appended in the order EndChoice
  /// returns them.
  /// </summary>
  [SerializeField, HideInInspector] public BBParameter<List<CardLink>> m_remainingCards = new BBParameter<List<CardLink>>();
  [SerializeField, HideInInspector] public BBParameter<bool> m_allowBack = new BBParameter<bool>();
  [SerializeField, HideInInspector] public StringLink m_promptText = new StringLink();
  [SerializeField, HideInInspector] public BBParameter<bool> m_clearExistingCards = new BBParameter<bool>();
  [SerializeField, HideInInspector] public BBParameter<bool> m_skipZoom = new BBParameter<bool>();
  /// <summary>
  /// Optional nested action run once per chosen card, with that card as agent; when it is null,
  /// chosen cards are dealt to the display container instead.
  /// </summary>
  [SerializeField, HideInInspector] public ActionTaskCard m_chosenActionTask;
  [SerializeField, HideInInspector] public string m_text;

  /// <summary>
  /// Shared picker taken from UI3D in OnExecute; every later callback reads its container and
  /// selectable groups.
  /// </summary>
  private CardChoice m_cardChoice;
  /// <summary>
  /// Picks made in the current run; it is reset to zero in OnChoicesComplete.
  /// </summary>
  private int m_choiceCounter;

  public DisplayCardsTask()
  {

  }

  /// <summary>
  /// Label shown on the node in the graph editor: the target variables for selected and remaining
  /// cards, plus the nested action's summary with a pause or running marker.
  /// </summary>
  protected override string info
  {
    get
    {
      string selectedCards = "<b>?<b>";
      if (m_selectedCards != null && m_selectedCards.value != null)
      {
        selectedCards = m_selectedCards.ToString();
      }

      string remainingCards = "<b>?<b>";
      if (m_remainingCards != null && m_remainingCards.value != null)
      {
        remainingCards = m_remainingCards.ToString();
      }

      string chosenAction = string.Empty;
      if (m_chosenActionTask != null)
      {
        var pauseString = m_chosenActionTask.isPaused ? "<b>||</b> " : (m_chosenActionTask.isRunning ? "► " : string.Empty);
        chosenAction = string.Format("\nDo <b>{0}</b>\non chosen cards", pauseString + m_chosenActionTask.summaryInfo);
      }

      string info = string.Format("Display Cards\nStore selected cards in {0}\nStore remaining cards in{1}", selectedCards, remainingCards);
      return string.Format("{0}{1}", info, chosenAction);
    }
  }

  protected override void OnExecute()
  {
    // A null or empty m_cards ends the action immediately, without showing any UI.
    if (m_cards.value != null && m_cards.value.Count > 0)
    {
      m_cardChoice = UI3D.Instance.CardChoice;

      StringLibrary stringLibrary = null;
      IStringLibraryOwner stringLibraryOwner = ownerSystem as IStringLibraryOwner;
      if (stringLibraryOwner != null)
      {
        // Nests the UI string library into the owner's library so the prompt can resolve UI
        // strings; OnChoicesComplete removes the link again. The check keeps a library from being
        // nested into itself.
        if (stringLibraryOwner.StringLibrary != UIManager.StringLibrary)
        {
          stringLibraryOwner.StringLibrary.AddNestedLibrary(UIManager.StringLibrary);
        }
        stringLibrary = stringLibraryOwner.StringLibrary;
      }

      // back button
      System.Action<UISelectable> cancelAction = null;
      IStringLibraryReader cancelText = null;
      // Without m_allowBack both cancel actions stay null. With it, back ends the whole choice and
      // keeps whatever has been picked so far.
      if (m_allowBack.value)
      {
        cancelAction = s => OnChoicesComplete();
        cancelText = UIStrings.Instance.Back;
      }

      // The links are resolved into a new list, so the picker does not hold the m_cards list
      // itself.
      var data = new CardChoice.ChoiceData
      {
        text = m_promptText,
        cards = new List<Card>(m_cards.value.Resolve()),
        continueAction = OnCardChoiceClicked,
        cancelAction = cancelAction,
        cancelText = cancelText,
        fallthroughCancelAction = cancelAction,
        fallthroughCancelText = cancelText,
        clearExistingCards = m_clearExistingCards.value,
        contextStringLibrary = stringLibrary,
      };

      m_cardChoice.SetupChoice(data);
    }
    else
    {
      EndAction();
    }
  }

  /// <summary>
  /// Clicks on objects without a Card component are ignored. The strip darkened here is restored in
  /// Next or in OnZoomCancel.
  /// </summary>
  private void OnCardChoiceClicked(UISelectable a_selectable)
  {
    Card card = a_selectable.GetComponent<Card>();
    if (card != null)
    {
      UI3D.Instance.DarkenStrip(true);

      Player.Instance.SeeCard(card);
      // With m_skipZoom the click counts as a pick at once; otherwise the card is zoomed and only
      // the confirm button leads to OnCardChosen.
      if (m_skipZoom.value)
        OnCardChosen(card);
      else
      {
        CardInfoPanel infoPanel = UI2D.Instance.NewCardInfoPanel;
        if (card is CustomisationCard)
          infoPanel = null;

        if (card is EquipmentCard || card is ModifierCard)
          UI2D.Instance.NewCardInfoPanel.Set(card);

        // Blocks the clicked selectable while the zoom is open.
        UISelection.BlockSelection(a_selectable);

        StringLibrary stringLibrary = null;
        IStringLibraryOwner stringLibraryOwner = ownerSystem as IStringLibraryOwner;
        if (stringLibraryOwner != null)
        {
          stringLibrary = stringLibraryOwner.StringLibrary;
        }

        var data = new CardZoom.ZoomData
        {
          Card = card,
          ConfirmAction = OnCardChosen,
          ConfirmText = UIStrings.Instance.Continue,
          CancelAction = OnZoomCancel,
          CancelText = UIStrings.Instance.Back,
          TitleText = m_promptText,
          InfoPanel = infoPanel,
          contextStringLibrary = stringLibrary,
        };
        UI3D.Instance.CardZoom.Zoom(data);
      }
    }
  }

  /// <summary>
  /// Clears the info panel that may have been set for equipment or modifier cards, records the
  /// pick, then continues in Next once the nested action or the deal calls back.
  /// </summary>
  private void OnCardChosen(Card a_card)
  {
    UI2D.Instance.NewCardInfoPanel.Set(null);

    if (m_selectedCards.value != null)
      m_selectedCards.value.Insert(0, new CardLink(a_card));

    ++m_choiceCounter;

    UISelection.BlockSelection(a_card.Selectable);

    if (m_chosenActionTask != null)
    {
      // The status is reset so the same nested task can run again for each chosen card.
      m_chosenActionTask.ResetStatus();
      m_chosenActionTask.ExecuteAction(Agent.Make(a_card), blackboard, nestedBlackboards, (b) => Next());
    }
    else
    {
      Card.Deal(a_card, DeckManager.Instance.DisplayContainer, (c, cc) => Next());
    }
  }

  private void Next()
  {
    CardContainer container = m_cardChoice.Container;

    // if we've finished...
    bool finished =
      m_choiceCounter >= m_requiredCards ||
      container.Cards.Count == 0;
     
    if (finished)
    {
      OnChoicesComplete();
    }
    // otherwise, carry on
    else
    {
      UISelectableGroup g = m_cardChoice.SelectableGroup;
      UISelection.UnlockGroup(g);
      UISelection.BlockSelection(g);

      m_cardChoice.Container.SelectableGroup.ClearHistory();

      // Default focus goes to the slot the picked card left, clamped to the last card: with 3
      // cards left and LastRemovedIndex 5, index 2 is used.
      int defaultCardIndex = Mathf.Min(container.Cards.Count - 1, container.LastRemovedIndex);
      m_cardChoice.Container.SelectableGroup.DefaultSelectable = container.Cards[defaultCardIndex].Selectable;
      m_cardChoice.Browser.Layout.CardCount = container.Cards.Count;
      // SelectNextCard runs only after the repositioning has finished.
      m_cardChoice.Container.RepositionCards(SelectNextCard);
    }
    
    UI3D.Instance.DarkenStrip(false);
  }

  /// <summary>
  /// Moves focus into the container group and, if that succeeds, locks the picker group to itself
  /// so selection stays inside it.
  /// </summary>
  private void SelectNextCard()
  {
    UISelectableGroup g = m_cardChoice.SelectableGroup;
    UISelection.UnlockGroup(g);
    // User is allowed to return to the current zoom card
    if(UISelection.TrySetGroup(m_cardChoice.Container.SelectableGroup, false))
      UISelection.LockGroup(g, g);
  }

  /// <summary>
  /// Back from the zoom: the card is dealt back to the slot it was removed from, and no pick is
  /// counted.
  /// </summary>
  private void OnZoomCancel(Card a_card)
  {
    UI2D.Instance.NewCardInfoPanel.Set(null);
    // put the card pack where it was
    Card.Deal(a_card, m_cardChoice.Container, m_cardChoice.Container.LastRemovedIndex, null);
    
    UISelectable cardSelectable = a_card.Selectable;
    bool hasCardSelectableInMotion = cardSelectable.SelectableInMotion;
    // The card is flagged as in motion while the selection group changes, and its earlier flag is
    // put back afterwards.
    cardSelectable.SelectableInMotion = true;

    UISelectableGroup g = m_cardChoice.SelectableGroup;
    UISelection.UnlockHoveredObject(g);
    UISelection.UnlockGroup(g);
    // User is allowed to return to the current zoom card
    if (UISelection.TrySetGroup(m_cardChoice.Container.SelectableGroup, false))
      UISelection.LockGroup(g, g);

    // restore in motion
    cardSelectable.SelectableInMotion = hasCardSelectableInMotion;
    
    UI3D.Instance.DarkenStrip(false);
  }

  /// <summary>
  /// Reached once per run, either from Next or from the back button.
  /// </summary>
  private void OnChoicesComplete()
  {
    UISelection.BlockSelection(m_cardChoice.Container.SelectableGroup);
    List<Card> remainingCards = m_cardChoice.EndChoice();

    if (m_remainingCards.value != null)
    {
      for (int i = 0; i < remainingCards.Count; ++i)
      {
        m_remainingCards.value.Add(new CardLink(remainingCards[i]));
      }
    }

    IStringLibraryOwner stringLibraryOwner = ownerSystem as IStringLibraryOwner;
    if (stringLibraryOwner != null && stringLibraryOwner.StringLibrary != UIManager.StringLibrary)
    {
      stringLibraryOwner.StringLibrary.RemoveNestedLibtrary(UIManager.StringLibrary);
    }
    // EndAction is called before the counter is reset and the list is cleared, so both of those
    // happen after the action has reported that it finished.
    EndAction();

    m_choiceCounter = 0;

    if (m_clearList)
    {
      // m_cards was non-null when OnExecute opened the choice.
      m_cards.value.Clear();
    }
  }

  /// <summary>
  /// Exposes the nested chosen-action task followed by every task found inside it, or nothing when
  /// no task is set.
  /// </summary>
  public IEnumerable<Task> Tasks
  {
    get
    {
      if (m_chosenActionTask != null)
      {
        yield return m_chosenActionTask;
        foreach (Task t in Task.GetTasks(m_chosenActionTask))
          yield return t;
      }
    }
  }
  public override string Validate()
  {
    var msg = base.Validate();

    return msg;
  }

  public IEnumerable<Card> GetCards()
  {
    // Yields cards only when m_cards is a fixed local list rather than bound to a blackboard
    // variable; links that resolve to null are skipped.
    if (!m_cards.useBlackboard && m_cards.value != null)
    {
      for (int i = 0; i < m_cards.value.Count; ++i)
      {
        Card c = m_cards.value[i].Resolve();
        if (c != null)
        {
          yield return c;
        }
      }
    }
  }
}
