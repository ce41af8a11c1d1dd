/*
 * Narrows the card search to a card type chosen by subclasses, skips default cards, and applies an
 * optional nested condition that gets each candidate card as its agent. It exposes that condition
 * and its subtasks as child tasks. It reports keywords from the card type plus keywords owned by
 * the condition or by the conditions inside a condition list.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Collections.Generic;
using UnityEngine;

public abstract class GetCardsByConditionBaseTask : GetCardsTask, ITaskHolder, IKeywordOwner {

	[SerializeField, HideInInspector]
	public ConditionTask m_condition;

  private bool m_reentrant;

	[SerializeField, HideInInspector]
	public BBParameter<bool> m_includeFallback = new BBParameter<bool>(true);

	protected GetCardsByConditionBaseTask() {
	}

	protected override bool IncludeFallback {
		get {
			// Fallback cards are used only when this switch and the base rules agree; the base
			// rules need an agent that allows fallback and a non-negative count.
			return m_includeFallback.value && base.IncludeFallback;
		}
	}

	protected override string info {
		get {
			string info = base.info;
			info += "\n" +
					"<b>" + CardType + " Card</b>";
			if (m_condition != null) {
				info += "\n" +
						"" + m_condition.summaryInfo;
			}
			return info;
		}
	}

	protected override bool CheckConditions(Card a_card) {
		if (!base.CheckConditions(a_card)) {
			return false;
		}

		if (a_card.CardType != CardType) {
			return false;
		}

		// Cards whose data is flagged as default are never returned by this search.
		if (a_card.CardData.Default) {
			return false;
		}

		if (m_condition != null && !m_condition.CheckCondition(Agent.Make(a_card), blackboard, nestedBlackboards)) {
			return false;
		}

		return true;
	}

  public IEnumerable<Task> Tasks {
    get {
      if (m_condition != null) {
        yield return m_condition;
        foreach (Task t in Task.GetTasks(m_condition)) {
          yield return t;
        }
      }
    }
  }

  public IEnumerable<Keyword> Keywords {
    get {
      foreach (var keyword in Card.GetKeywordsFromCardType(CardType)) {
        yield return keyword;
      }

      if (m_condition != null) {
        // For a condition list, keywords come from each listed condition one level deep; any other
        // condition adds keywords only if it owns them itself.
        var conditionList = m_condition as ConditionList;
        if (conditionList != null) {
          foreach (var condition in conditionList.conditions) {
            var keywordOwner = condition as IKeywordOwner;
            if (keywordOwner != null) {
              foreach (var keyword in keywordOwner.Keywords) {
                yield return keyword;
              }
            }
          }
        }
        else {
          var keywordOwner = m_condition as IKeywordOwner;
          if (keywordOwner != null) {
            foreach (var keyword in keywordOwner.Keywords) {
              yield return keyword;
            }
          }
        }
      }
    }
  }
}
