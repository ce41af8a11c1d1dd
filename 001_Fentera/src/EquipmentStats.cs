using System.Collections;
using System.Collections.Generic;
using Fentera.Data;
using UnityEngine;

/// <summary>
/// Counts what each equipment card does in combat towards its token unlock goal. Global counts live
/// in the profile for good; challenge counts live in the save and are cleared when the run ends.
/// </summary>
public class EquipmentStats : MonoBehaviour, IGlobalSingleton
{
    private struct StatEntry
    {
        public EquipmentCard.ActionType Action;
        public string EquipmentId;
        public int CreatureId;
    }

    private static EquipmentStats m_instance;

    [SerializeField]
    private float m_rewardDelay = 1.0f;

    private Dictionary<string, EquipmentData> m_globalData = new Dictionary<string, EquipmentData>();
    private Dictionary<string, EquipmentData> m_challengeData = new Dictionary<string, EquipmentData>();
    private List<StatEntry> m_combatEntries = new List<StatEntry>();
    private bool m_attached;

    public static EquipmentStats Instance { get { return m_instance; } }

    public bool HasInstance { get { return m_instance != null; } }

    /// <summary>
    /// Progress is the count held for the card's goal; no data means no progress.
    /// </summary>
    public static int GetGoalProgress(EquipmentCard a_card, EquipmentData a_data)
    {
        return a_data == null ? 0 : a_data.Count;
    }

    private void Awake()
    {
        m_instance = this;
    }

    private void OnDestroy()
    {
        Detatch();
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    public void LoadGlobalData(List<EquipmentData> a_data)
    {
        Load(m_globalData, a_data);
    }

    public void LoadChallengeData(List<EquipmentData> a_data)
    {
        Load(m_challengeData, a_data);
    }

    public void ClearChallengeData()
    {
        m_challengeData.Clear();
    }

    /// <summary>
    /// Copies of the held data, so later changes here do not reach the saved lists.
    /// </summary>
    public List<EquipmentData> Save(EquipmentCard.EquipmentStatType a_type)
    {
        List<EquipmentData> output = new List<EquipmentData>();
        Dictionary<string, EquipmentData> source = GetCollection(a_type);
        if (source != null)
        {
            foreach (EquipmentData data in source.Values)
            {
                output.Add(new EquipmentData { Id = data.Id, Count = data.Count });
            }
        }
        return output;
    }

    public EquipmentData GetDataForCard(EquipmentCard a_card)
    {
        return GetDataForCard(a_card.TokenUnlockGoal.GoalTime, a_card.CardData.Id);
    }

    /// <summary>
    /// Creates the entry on first use; a None type gives a fresh entry that is not kept.
    /// </summary>
    public EquipmentData GetDataForCard(EquipmentCard.EquipmentStatType a_type, string a_cardId)
    {
        Dictionary<string, EquipmentData> collection = GetCollection(a_type);
        if (collection == null)
        {
            return new EquipmentData { Id = a_cardId };
        }

        EquipmentData data;
        if (!collection.TryGetValue(a_cardId, out data))
        {
            data = new EquipmentData { Id = a_cardId };
            collection.Add(a_cardId, data);
        }
        return data;
    }

    /// <summary>
    /// Starts recording the combat's actions.
    /// </summary>
    public void Attach()
    {
        m_combatEntries.Clear();
        if (!m_attached)
        {
            CombatStats.OnStatIncrease += OnStatIncrease;
            m_attached = true;
        }
    }

    public void Detatch()
    {
        if (m_attached)
        {
            CombatStats.OnStatIncrease -= OnStatIncrease;
            m_attached = false;
        }
    }

    /// <summary>
    /// Adds the recorded actions to each card's goal: an action counts when its type and creature
    /// match the goal, and it was made with that card or with no card in particular.
    /// </summary>
    public void AddCombatStats(IEnumerable<EquipmentCard> a_equippedCards)
    {
        foreach (EquipmentCard card in a_equippedCards)
        {
            EquipmentCard.TokenGoal goal = card.TokenUnlockGoal;
            if (goal == null || goal.GoalTime == EquipmentCard.EquipmentStatType.None)
            {
                continue;
            }

            int count = 0;
            for (int i = 0; i < m_combatEntries.Count; i++)
            {
                StatEntry entry = m_combatEntries[i];
                if (entry.Action != goal.Action)
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(entry.EquipmentId) && entry.EquipmentId != card.CardData.Id)
                {
                    continue;
                }
                if (!goal.MatchesCreature(entry.CreatureId))
                {
                    continue;
                }
                count++;
            }

            if (count > 0)
            {
                EquipmentData data = GetDataForCard(goal.GoalTime, card.CardData.Id);
                data.Count += count;
            }
        }
        m_combatEntries.Clear();
    }

    /// <summary>
    /// A card unlocks its token once it can still give one and its goal count is reached.
    /// </summary>
    public bool CanUnlock(EquipmentCard a_card)
    {
        EquipmentCard.TokenGoal goal = a_card.TokenUnlockGoal;
        if (goal == null || goal.GoalTime == EquipmentCard.EquipmentStatType.None || !a_card.CanGiveTokens)
        {
            return false;
        }
        return GetGoalProgress(a_card, GetDataForCard(a_card)) >= (int)goal.Quantity;
    }

    /// <summary>
    /// The card's token is won: it is built and put in the bowl with the pending tokens.
    /// </summary>
    public IEnumerator WinRewards(EquipmentCard a_card)
    {
        TokenOwner tokenOwner = a_card.TokenOwner;
        if (tokenOwner == null)
        {
            yield break;
        }

        a_card.TriggerEffect("token_win");
        tokenOwner.BuildTokenInstance();
        Token token = tokenOwner.TokenInstance;
        TokenManager tokenManager = TokenManager.Instance;
        tokenManager.Pending.Add(token);
        token.BoneIndex = tokenManager.GetNodeIndex();
        tokenManager.InsertBet(token);

        yield return new WaitForSeconds(m_rewardDelay);
    }

    public IEnumerator WinEquipmentShard(EquipmentCard a_card)
    {
        yield return StartCoroutine(ShardManager.Instance.WinEquipmentShard(a_card));
    }

    private void OnStatIncrease(EquipmentCard.ActionType a_actionType, string a_equipmentId, int a_creatureId)
    {
        m_combatEntries.Add(new StatEntry { Action = a_actionType, EquipmentId = a_equipmentId, CreatureId = a_creatureId });
    }

    private Dictionary<string, EquipmentData> GetCollection(EquipmentCard.EquipmentStatType a_type)
    {
        switch (a_type)
        {
            case EquipmentCard.EquipmentStatType.Global:
                return m_globalData;
            case EquipmentCard.EquipmentStatType.Challenge:
                return m_challengeData;
            default:
                return null;
        }
    }

    private static void Load(Dictionary<string, EquipmentData> a_target, List<EquipmentData> a_data)
    {
        a_target.Clear();
        if (a_data == null)
        {
            return;
        }
        for (int i = 0; i < a_data.Count; i++)
        {
            EquipmentData data = a_data[i];
            if (data != null && !string.IsNullOrEmpty(data.Id))
            {
                a_target[data.Id] = new EquipmentData { Id = data.Id, Count = data.Count };
            }
        }
    }
}
