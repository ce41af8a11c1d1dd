/*
 * Each draw picks one prefab, from a single link or from a list, and then looks for a card in the
 * source with that prefab's data id. When none is found, it can create a backup copy from the
 * prefab. Fallback card sets are never used. In list mode with exhaustive set, prefabs already
 * drawn in this execution are skipped, so a list of three prefabs yields at most three cards. It
 * also reports its prefabs as held cards and passes on their keywords.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System.Collections.Generic;
using UnityEngine;

[Name("Get Card(s) By Prefab")]
[Category("Card")]
public class GetCardsByPrefabTask : GetCardsTask, ICardHolder, IKeywordOwner {

	public enum SourceType {
		Prefab,
		PrefabList
	}

	[SerializeField, HideInInspector]
	public SourceType m_sourceType = SourceType.Prefab;

	[SerializeField, HideInInspector]
	public BBParameter<CardLink> m_cardPrefab = new BBParameter<CardLink>();

	[SerializeField, HideInInspector]
	public BBParameter<List<CardLink>> m_cardPrefabList = new BBParameter<List<CardLink>>();

	[SerializeField, HideInInspector]
	public BBParameter<bool> m_random = new BBParameter<bool>(true);

	[SerializeField, HideInInspector]
	public BBParameter<bool> m_exhaustive = new BBParameter<bool>(true);

	[SerializeField, HideInInspector]
	public BBParameter<bool> m_createBackup = new BBParameter<bool>(true);

	/// <summary>
	/// Prefabs drawn since the last Init; the list is cleared at the start of each execution and
	/// read only in list mode when exhaustive is set.
	/// </summary>
	private List<Card> m_usedPrefabs = new List<Card>();

	/// <summary>
	/// Prefab picked by the latest PrepareDraw. CardType, CheckConditions and GetBackupCard all
	/// read it, so they depend on PrepareDraw having run and found one.
	/// </summary>
	private Card m_nextCardPrefab;

	/// <summary>
	/// Set while a prefab's keywords are being enumerated, so an enumeration started meanwhile
	/// stops instead of recursing.
	/// </summary>
	private bool m_reentrant;

	public GetCardsByPrefabTask() {
	}

	protected override CardType CardType {
		get {
			return m_nextCardPrefab.CardType;
		}
	}

	protected override bool IncludeFallback {
		get {
			return false;
		}
	}

	protected override string info {
		get {
			string info = base.info;
			if (m_sourceType == SourceType.Prefab) {
				info += "\n" +
						"" + m_cardPrefab;
			}
			else if (m_sourceType == SourceType.PrefabList) {
				// A list bound to the blackboard is shown by its variable; a local list is shown
				// entry by entry, with NULL for empty entries.
				if (m_cardPrefabList.useBlackboard) {
					info += "\n" +
							"" + m_cardPrefabList;
				}
				else if (m_cardPrefabList.value != null) {
					for (int i = 0; i < m_cardPrefabList.value.Count; ++i) {
						var card = m_cardPrefabList.value[i];
						if (card != null) {
							info += "\n" +
									"" + card;
						}
						else {
							info += "\nNULL";
						}
					}
				}
			}
			return info;
		}
	}

	protected override bool CheckConditions(Card a_card) {
		if (!base.CheckConditions(a_card)) {
			return false;
		}

		// Instances are matched to the drawn prefab by data id, not by reference, so every card
		// sharing that id qualifies.
		if (a_card.CardData.Id != m_nextCardPrefab.CardData.Id) {
			return false;
		}

		return true;
	}

	protected override void Init() {
		base.Init();
		m_usedPrefabs.Clear();
	}

	protected override bool PrepareDraw() {
		// Reset first, so a draw that finds no usable prefab returns false and ends the search.
		m_nextCardPrefab = null;

		var usePrefabList = new List<Card>();
		if (m_sourceType == SourceType.Prefab) {
			if (m_cardPrefab.value != null) {
				var cardPrefab = m_cardPrefab.value.Resolve();
				if (cardPrefab != null) {
					usePrefabList.Add(cardPrefab);
				}
			}
		}
		else if (m_sourceType == SourceType.PrefabList) {
			for (int i = 0; i < m_cardPrefabList.value.Count; ++i) {
			    var link = m_cardPrefabList.value[i];
					if (link != null) {
						var prefab = link.Resolve();
						if (prefab != null) {
							// With exhaustive set, prefabs already drawn are left out; once all
							// are used the candidate list is empty and drawing stops.
							if (!m_exhaustive || !m_usedPrefabs.ContainsRef(prefab)) {
								usePrefabList.Add(prefab);
							}
						}
					}
				}
		}

		if (usePrefabList.Count > 0) {
			int useIndex = 0;
			// Without random, the first remaining candidate is taken; with exhaustive also set,
			// this walks the list in order.
			if (m_random.value) {
				useIndex = Random.Range(0, usePrefabList.Count);
			}
			m_nextCardPrefab = usePrefabList[useIndex];
			m_usedPrefabs.Add(m_nextCardPrefab);
		}

		if (m_nextCardPrefab == null) {
			return false;
		}

		return base.PrepareDraw();
	}

	protected override Card GetBackupCard() {
		// The backup is a new card made from the prefab in the source's backup container and
		// flagged as instantiated on demand. Encounter cards also take the mark inherited from the
		// graph.
		if (m_createBackup.value) {
			var backupContainer = agentObject.GetBackupContainer(m_nextCardPrefab.CardType);
			if (backupContainer != null) {
				var backup = Card.Create(m_nextCardPrefab, backupContainer, true);
				backup.CardData.InstantiatedOnDemand = true;

				var mark = CardMark.GetInheritedMark(ownerSystem);
				if (mark != null && backup is EncounterCard) {
					backup.SetMark(mark);
				}

				return backup;
			}
		}
		return null;
	}

	public override string Validate() {
		var validate = base.Validate();
		// Fails only when there is neither a single prefab nor a non-empty list; after that, the
		// first list entry that is null or unresolved is reported by its index.
		if (m_cardPrefab == null || m_cardPrefab.value == null || m_cardPrefab.value.IsNull) {
			if (m_cardPrefabList.value == null || m_cardPrefabList.value.Count == 0) {
				return (node == null ? string.Empty : "Node " + node.ID) + ": '" + name + "' -> no card prefab/s specified'";
			}
		}
		if (m_cardPrefabList.value != null) {
			for (int i = 0; i < m_cardPrefabList.value.Count; ++i) {
				var link = m_cardPrefabList.value[i];
				if (link == null || link.Resolve() == null) {
					return (node == null ? string.Empty : "Node " + node.ID) + ": '" + name + "' -> m_cardPrefabList[" + i + "] is null'";
				}
			}
		}
		return validate;
	}

	public IEnumerable<Card> GetCards() {
		// Yields both configured fields, whatever the source type, so every resolvable prefab
		// counts as a held card.
		if (m_cardPrefab.value != null && !m_cardPrefab.value.IsNull) {
			var card = m_cardPrefab.value.Resolve();
			if (card != null) {
				yield return card;
			}
		}
		if (m_cardPrefabList.value != null) {
			for (int i = 0; i < m_cardPrefabList.value.Count; ++i) {
				var card = m_cardPrefabList.value[i].Resolve();
				if (card != null) {
					yield return card;
				}
			}
		}
	}

  public IEnumerable<Keyword> Keywords {
    get {
      if (m_sourceType == SourceType.Prefab) {
        if (m_cardPrefab.value != null) {
          var cardPrefab = m_cardPrefab.value.Resolve();
          if (cardPrefab != null) {
            if (m_reentrant) {
              yield break;
            }
            m_reentrant = true;

            foreach (var keyword in cardPrefab.Keywords) {
              yield return keyword;
            }

            m_reentrant = false;
          }
        }
      }
      else if (m_sourceType == SourceType.PrefabList) {
        if (m_cardPrefabList.value != null) {
          for (int i = 0; i < m_cardPrefabList.value.Count; ++i) {
            var cardLink = m_cardPrefabList.value[i];
            if (cardLink != null) {
              var cardPrefab = cardLink.Resolve();
              if (cardPrefab != null) {
                if (m_reentrant) {
                  yield break;
                }
                m_reentrant = true;

                foreach (var keyword in cardPrefab.Keywords) {
                  yield return keyword;
                }

                m_reentrant = false;
              }
            }
          }
        }
      }
    }
  }
}
