/*
 * Shows the listed cards one at a time through the shared CardChoice UI and records each one in
 * m_cardsPeeked without duplicates. When m_sendToTarget is set, it deals each card to the bottom
 * (index 0) or top (end of list) of m_container according to the mode; otherwise it flips the card
 * back over. The chain continues through UI callbacks: PeekNext opens a choice, a button press
 * calls HandlePeek, and HandlePeek advances m_index and either opens the next choice or calls
 * EndPeeking, which ends the action.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Collections.Generic;
using System.Linq;

[Name("Peek")]
[Category("Card")]
public class PeekTask : ActionTask, IKeywordOwner
{
    public enum PeekMode
    {
        Top,
        Bottom,
        /// <summary>
        /// Lets the player choose: the continue button is labelled Bottom and sends the card to
        /// index 0, while the cancel button is labelled Top.
        /// </summary>
        TopOrBottom
    }

    [SerializeField, HideInInspector]
    public BBParameter<List<CardLink>> m_cards = new BBParameter<List<CardLink>>();

    /// <summary>
    /// When true, the input list is emptied after the last card has been peeked.
    /// </summary>
    [SerializeField, HideInInspector]
    public bool m_clearList = true;

    [SerializeField, HideInInspector]
    public BBParameter<List<CardLink>> m_cardsPeeked = new BBParameter<List<CardLink>>();

    [SerializeField, HideInInspector]
    public BBParameter<CardContainer> m_container = new BBParameter<CardContainer>();

    [SerializeField, HideInInspector]
    public bool m_sendToTarget = false;

    [SerializeField, HideInInspector]
    public PeekMode m_mode = PeekMode.Top;

    [SerializeField, HideInInspector]
    public StringLink m_overridePromptText = new StringLink();

    [SerializeField, HideInInspector]
    public string m_overrideText;

    private StringLibrary StringLibrary
    {
        get
        {
            IStringLibraryOwner owner = ownerSystem as IStringLibraryOwner;
            if (owner != null)
                return owner.StringLibrary;

            return UIManager.StringLibrary;
        }
    }

    private CardChoice m_cardChoice;
    /// <summary>
    /// The card currently on display, wrapped in a list because the choice UI takes a list.
    /// </summary>
    private List<Card> m_peekCard;
    /// <summary>
    /// Position in m_cards of the card now shown; reset to 0 on each execute.
    /// </summary>
    private int m_index;


    protected override string info
    {
        get 
        {
            string cardsText = "<b>?</b>";

            if (m_cards != null)
                cardsText = m_cards.ToString();

            string targetText = string.Empty;

            if (m_sendToTarget && m_container != null)
                targetText = "\nthen send to " + m_mode;

            return string.Format("Peek at {0}{1}", cardsText, targetText);
        }
    }

	protected override void OnExecute()
    {
        m_index = 0;
        m_cardChoice = UI3D.Instance.CardChoice;

        if (m_cards.value != null && m_cards.value.Count > 0)
        {
            // The peeked list is cleared on every run, so it only reflects cards seen in this
            // execution.
            m_cardsPeeked.value.Clear();
            PeekNext();
        }
        else
        {
            m_cardsPeeked.value.Clear();
            EndAction();
        }
    }

    private void PeekNext()
    {
        GlobalStrings gs = GlobalStrings.Instance;
        StringLink promptText = null;
        StringLink continueText = null;
        StringLink cancelText = null;

        // Without m_sendToTarget, every text stays null unless an override prompt is set.
        if (m_sendToTarget)
        {
            switch (m_mode)
            {
                case PeekMode.Top:
                    promptText = gs.PeekTop;
                    continueText = gs.Top;
                    break;
                case PeekMode.Bottom:
                    promptText = gs.PeekBottom;
                    continueText = gs.Bottom;
                    break;
                case PeekMode.TopOrBottom:
                    promptText = gs.PeekChoice;
                    continueText = gs.Bottom;
                    cancelText = gs.Top;
                    break;
                default:
                    throw new System.NotSupportedException();
            }
        }

        if (m_overridePromptText != null && m_overridePromptText.HasKey)
            promptText = m_overridePromptText;

        m_peekCard = new List<Card> { m_cards.value[m_index].Resolve() };

		CardChoice.ChoiceData choiceData = new CardChoice.ChoiceData
		{
			text = promptText,
			cards = m_peekCard,
			continueAction = OnCardChoiceContinue,
			continueText = continueText,
			cancelAction = (m_sendToTarget && m_mode == PeekMode.TopOrBottom) ? OnCardChoiceCancel : (System.Action<UISelectable>)null,
			cancelText = cancelText,
			hideSelection = true,
			contextStringLibrary = StringLibrary,
		};

		m_cardChoice.SetupChoice(choiceData);
    }

    private void OnCardChoiceContinue(UISelectable a_selectable)
    {
        HandlePeek(true);
    }

    private void OnCardChoiceCancel(UISelectable a_selectable)
    {
        HandlePeek(false);
    }

    /// <summary>
    /// A_isBottom is true for continue and false for cancel; outside TopOrBottom it does not change
    /// where the card goes.
    /// </summary>
    private void HandlePeek(bool isBottom)
    {
        for (int i = 0; i < m_peekCard.Count; ++i)
        {
            // Links are compared with LinksTo, so a card listed twice in m_cards is recorded once.
            if (!m_cardsPeeked.value.Any(c => c.LinksTo(m_peekCard[i])))
                m_cardsPeeked.value.Add(new CardLink(m_peekCard[i]));
        }

        if (m_sendToTarget)
        {
            int position = 0;

            switch (m_mode)
            {
                case PeekMode.Top:
                    // Top means the current end of the card list; this index is read before the
                    // deal adds the card.
                    position = m_container.value.Cards.Count;
                    break;
                case PeekMode.Bottom:
                    position = 0;
                    break;
                case PeekMode.TopOrBottom:
                    position = (isBottom) ? 0 : m_container.value.Cards.Count;
                    break;
                default:
                    throw new System.NotSupportedException();
            }

            for (int i = 0; i < m_peekCard.Count; ++i)
                Card.Deal(m_peekCard[i], m_container.value, position);
        }
        else
        {
            for (int i = 0; i < m_peekCard.Count; ++i)
                m_peekCard[i].Back();
        }

        // Whatever cards the choice UI still holds when it closes are discarded as a batch.
        List<Card> cards = m_cardChoice.EndChoice();

        Card.Discard(new CardBatchDeal.Data 
        { 
            Cards = cards 
        });

        UISelectableGroup group = m_cardChoice.SelectableGroup;
        // Unlocks and then blocks the choice group, so it cannot be selected between peeks.
        UISelection.UnlockGroup(group);
        UISelection.BlockSelection(group);

        // Once the last card is handled, the recursion through the UI callbacks stops and
        // EndPeeking ends the action.
        m_index++;
        if (m_index < m_cards.value.Count)
            PeekNext();
        else
            EndPeeking();
    }

    private void EndPeeking()
    {
        m_peekCard = null;

        if (m_clearList)
            m_cards.value.Clear();

        UI3D.Instance.DarkenStrip(false);
        EndAction();
    }



	System.Collections.Generic.IEnumerable<Keyword> IKeywordOwner.Keywords
	{
		get { yield return Keyword.Peek; }
	}
}
