/*
 * Base action for drawing cards from a card source into blackboard targets. OnExecute resets state
 * and then asks for the next card until none comes back. Each draw checks player health, the count
 * limit and the subclass's PrepareDraw. It then takes the last matching card in the source, or
 * else a subclass backup, or else a fresh copy of a random fallback card. Each found card is
 * recorded as used, written to the single target and appended to the list.
 */
using System;
using NodeCanvas.Framework;
using UnityEngine;
using System.Collections.Generic;
using Fentera.Data;
using ParadoxNotion.Design;
using System.Linq;

public abstract class GetCardsTask : ActionTask<GetCardSource> {

	[SerializeField, HideInInspector]
	//Number of cards to target. negative is all.
	public BBParameter<int> m_num = 1;

	[SerializeField, HideInInspector]
	public BBParameter<CardLink> m_target = new BBParameter<CardLink>();

	[SerializeField, HideInInspector]
	public BBParameter<List<CardLink>> m_targetList = new BBParameter<List<CardLink>>();

	protected abstract CardType CardType { get; }

	private List<Card> m_usedCards = new List<Card>();

	protected virtual bool IncludeFallback {
		get {
			// Fallback needs a non-negative count, so an "all" search never creates fallback
			// cards.
			return agentObject != null && agentObject.AllowFallback && m_num >= 0;
		}
	}

	protected BBParameter<CardLink> Target {
		get {
			return m_target;
		}
	}
	protected BBParameter<List<CardLink>> TargetList {
		get {
			return m_targetList;
		}
	}

	private bool CanGetNextCard {
		get {
			// can't target more cards when dead
			if (Player.Instance.Health.Get() <= 0.0f) {
				return false;
			}
			// stop at amount
			if (m_num >= 0 && m_usedCards.Count >= m_num) {
				return false;
			}
			// shouldn't try?
			if (!PrepareDraw()) {
				return false;
			}
			return true;
		}
	}

	protected override string info {
		get {
			string numInfo = m_num.ToString();
			if (m_num.value < 0) {
				numInfo = "all";
			}
			// Shows the single target, or the list when the single target is unset.
			BBParameter target = m_target;
			if (target.isNone) {
				target = m_targetList;
			}
			return string.Format("Get {0} Cards from {1}" + "\n" +
								"Store in {2}", numInfo, agentInfo, target);
		}
	}

	protected override void OnValidate(ITaskSystem newOwnerSystem) {
		base.OnValidate(newOwnerSystem);

		// With no agent set, the agent is bound to the DefaultAndDiscard variable of the
		// GetCardSources global blackboard.
		if (agentObject == null) {
			if (OverrideAgent == null || OverrideAgent.isNull) {
				AgentIsOverride = true;
				OverrideAgent.useBlackboard = true;
				var global = GlobalBlackboard.Find("GetCardSources");
				var variable = global.GetVariable("DefaultAndDiscard", null);
				OverrideAgent.name = global.name + "/" + variable.name;
			}
		}
	}

	protected override void OnExecute() {
		Init();
		// The loop body is empty because GetNextCard stores each card itself; a null return ends
		// the search, and the action still ends with success.
		for (var card = GetNextCard(); card != null; card = GetNextCard()) {
		}
		EndAction(true);
	}

	protected virtual void Init() {
		m_usedCards.Clear();
	}

	protected virtual bool PrepareDraw() {
		return true;
	}

	protected virtual Card GetBackupCard() {
		return null;
	}

	protected virtual void OnCardFound() {

	}

	private Card GetNextCard() {
		Card targetCard = null;
		if (CanGetNextCard) {
			targetCard = GetCard(agentObject, CardType, CheckConditions, IncludeFallback);
			if (targetCard == null) {
				targetCard = GetBackupCard();
			}
			if (targetCard != null) {
				m_usedCards.Add(targetCard);

				// The single target ends up holding the last card found, while the list gains
				// every card.
				if (m_target != null) {
					m_target.value = new CardLink(targetCard);
				}
				if (m_targetList != null && m_targetList.value != null) {
					m_targetList.value.Add(new CardLink(targetCard));
				}

				OnCardFound();
			}
		}
		return targetCard;
	}

	protected virtual bool CheckConditions(Card a_card) {
		// Rejects a card already taken in this execution or already linked in the target list,
		// including links placed there before the run.
		if (m_usedCards.ContainsRef(a_card)) {
			return false;
		}

		if (!m_targetList.isNone && !m_targetList.isNull) {
			for (int i = 0; i < m_targetList.value.Count; ++i) {
				if (m_targetList.value[i].Resolve() == a_card) {
					return false;
				}
			}
		}

		return true;
	}

	private Card GetCard(GetCardSource a_source, CardType a_cardType, Func<Card, bool> a_conditions, bool a_useFallback) {
		if (a_conditions == null) {
			a_conditions = c => { return true; };
		}

		// LastOrDefault picks the last qualifying card in the source's order; cards made on demand
		// are skipped unless the source includes transient cards.
		var card = a_source.GetSourceCards(a_cardType).LastOrDefault(c => {
			return a_conditions(c) && (a_source.IncludeTransientCards || !c.CardData.InstantiatedOnDemand);
		});
		if (card != null) {
			return card;
		}

		if (a_useFallback) {
			var conditionalFallbackCards = new List<Card>();
			var challenge = Challenge.Instance;
			if (challenge != null) {
				var currentCardSets = new List<CardSet>();
				foreach (var cardSet in challenge.FallbackCardSets) {
					currentCardSets.Add(cardSet);
				}

				// Without fallback sets on the challenge, the challenge manager's default set is
				// used; with no challenge at all, no fallback is tried.
				if (currentCardSets.Count == 0) {
					currentCardSets.Add(ChallengeManager.Instance.DefaultFallbackCardSet);
				}

				for (int cardSetIndex = 0; cardSetIndex < currentCardSets.Count; ++cardSetIndex) {
					var cardSet = currentCardSets[cardSetIndex];
					foreach (var fallbackCard in cardSet.Cards) {
						if (fallbackCard.CardData.Hidden == false) {
							if (a_conditions(fallbackCard) == true) {
								conditionalFallbackCards.Add(fallbackCard);
							}
						}
					}
				}

				if (conditionalFallbackCards.Count > 0) {
					var fallbackCard = conditionalFallbackCards[UnityEngine.Random.Range(0, conditionalFallbackCards.Count)];
					// The fallback card is not handed out itself: its saved data gets a new GUID
					// instance id and the on-demand flag, and a new card is built from that data
					// in the backup container.
					var cardData = fallbackCard.Save();
					cardData.InstanceId = Guid.NewGuid().ToString();
					cardData.InstantiatedOnDemand = true;
					var backup = Card.Create(cardData, a_source.GetBackupContainer(a_cardType), true);
					Debug.Log("Built " + backup + " from card set (fallback)");
					return backup;
				}
			}
		}

		return null;
	}
}
