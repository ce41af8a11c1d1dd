/*
 * Gathers customisation cards of one category and copies them into the starting deck. The cards
 * come from a configured card set and, optionally, from the player's own customisation set. Style
 * cards are also filtered to the player's gender, the four other supported categories are filtered
 * by type alone, and any other category throws NotSupportedException. Each copy is flagged as
 * instantiated on demand and, when a target list is bound, linked into m_bbCards. The action ends
 * successfully in the same call that starts it.
 */
using Fentera.Data;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

[Name("Get Customisation Card(s)")]
[Category("Card")]
public class DrawCardCustomisationTask : ActionTask, ICardSetHolder, IKeywordOwner
{
  /// <summary>
  /// Source card set; it is skipped when the parameter is null.
  /// </summary>
  [SerializeField, HideInInspector] public BBParameter<CardSetLink> m_customisationCardSet = new BBParameter<CardSetLink>();
  [SerializeField, HideInInspector] public BBParameter<CustomisationCard.CustomisationType> m_cardCategory = new BBParameter<CustomisationCard.CustomisationType>(CustomisationCard.CustomisationType.Style);
  /// <summary>
  /// When true, the player's own customisation set is searched as well; matches from both sources
  /// are added, so a card found in both is copied twice.
  /// </summary>
  [SerializeField, HideInInspector] public BBParameter<bool> m_drawFromPlayerDeck  = new BBParameter<bool>();
  [SerializeField, HideInInspector] public BBParameter<List<CardLink>> m_bbCards = new BBParameter<List<CardLink>>();

  public DrawCardCustomisationTask()
  {

  }

  protected override string info
  {
    get
    {
      StringBuilder stringBuilder = new StringBuilder();
      // Editor label naming the category, the target list when one is bound, and whether the
      // player deck is searched too.
      stringBuilder.Append("Get ").Append(m_cardCategory.ToString()).Append(" Customisation Cards");
      stringBuilder.Append("\nStored in : ");
      if (m_bbCards != null && m_bbCards.value != null && !m_bbCards.isNone)
      {
        stringBuilder.Append('\n').Append(m_bbCards.ToString());
      }

      if (m_drawFromPlayerDeck.value)
      {
        stringBuilder.Append("\nFrom Player Deck");
      }

      return stringBuilder.ToString();
    }
  }

  protected override void OnExecute()
  {
    base.OnExecute();

    DrawCards();
  }

  private void DrawCards()
  {
    List<Card> customisationCards = new List<Card>();

    switch (m_cardCategory.value)
    {
      case CustomisationCard.CustomisationType.Style:
        {
          if (!m_customisationCardSet.isNull)
          {
            customisationCards.AddRange(DrawStyleCards(m_customisationCardSet.value.Resolve().Cards, Player.Instance.Customisation.Gender, Player.Instance.Customisation.Ethnicity).ToList());
          }
          if (m_drawFromPlayerDeck.value)
          {
            customisationCards.AddRange(DrawStyleCards(Player.Instance.CustomisationCardSet.Cards, Player.Instance.Customisation.Gender, Player.Instance.Customisation.Ethnicity).ToList());
          }
        }
        break;
      case CustomisationCard.CustomisationType.Gender:
      case CustomisationCard.CustomisationType.Origin:
      case CustomisationCard.CustomisationType.Sigil:
      case CustomisationCard.CustomisationType.Colour:
        {
          if (!m_customisationCardSet.isNull)
          {
            customisationCards.AddRange(DrawCardOfType(m_customisationCardSet.value.Resolve().Cards, m_cardCategory.value).ToList());
          }
          if (m_drawFromPlayerDeck.value)
          {
            customisationCards.AddRange(DrawCardOfType(Player.Instance.CustomisationCardSet.Cards, m_cardCategory.value).ToList());
          }
        }
        break;
      default:
        //NOTE: These cards are not supported
        throw new System.NotSupportedException();
    }

    CardContainer container = DeckManager.Instance.StartingDeck;
    // Each match is copied into the starting deck through Card.Create, and the link to that copy,
    // not to the source card, goes into m_bbCards.
    foreach (Card c in customisationCards)
    {
      Card copy = Card.Create(c, container);
      copy.CardData.InstantiatedOnDemand = true;
      if (m_bbCards != null && m_bbCards.value != null)
      {
        m_bbCards.value.Add(new CardLink(copy));
      }
    }

    EndAction(true);
  }

  private IEnumerable<Card> DrawCardOfType(IEnumerable<Card> a_cards, CustomisationCard.CustomisationType a_type)
  {
    // Every non-null entry is cast to CustomisationCard, so the source sets are expected to hold
    // only that card type.
    return a_cards.Where(c => c != null && ((CustomisationCard)c).Type == a_type);
  }
  
  private IEnumerable<Card> DrawStyleCards(IEnumerable<Card> a_cards, PlayerGender a_gender, PlayerEthnicity a_ethnicity)
  {
    // Keeps style cards whose gender matches the player's.
    return a_cards.Where(c => c != null && ((CustomisationCard)c).Type == CustomisationCard.CustomisationType.Style && ((CustomisationCard)c).Gender == a_gender);
  }

  /// <summary>
  /// Keywords of every card in the configured set; null cards and cards without a keyword list are
  /// skipped.
  /// </summary>
  public IEnumerable<Keyword> Keywords
  {
    get
    {
      CardSet customisationCardSet = m_customisationCardSet.value.Resolve();

      if (customisationCardSet != null)
      {
        foreach (Card c in customisationCardSet.Cards)
        {
          if (c != null && c.Keywords != null)
          {
            foreach (Keyword k in c.Keywords)
            {
              yield return k;
            }
          }
        }
      }
    }
  }

  /// <summary>
  /// Reports the configured set, or nothing when it resolves to null.
  /// </summary>
  public IEnumerable<CardSet> GetCardSets()
  {
    CardSet cardSet = m_customisationCardSet.value.Resolve();

    if (cardSet != null)
    {
      yield return cardSet;
    }
  }
}
