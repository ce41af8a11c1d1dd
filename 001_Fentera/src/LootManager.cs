using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drops loot in the fight: gold spawned at a place lies there (shown by the gold prefab) until
/// the player walks over it, and what is still lying there when the fight is won is picked up
/// then. Picked up gold goes to the player's gold.
/// </summary>
public class LootManager : MonoBehaviour
{
    #region Types

    private class GoldDrop
    {
        public Vector3 Position;
        public int Amount;
        public float CollectableTime;
        public GameObject Instance;
    }

    #endregion Types

    #region Inspector Variables

    [SerializeField]
    private GameObject m_goldPrefab;
    [SerializeField]
    private float m_collectRadius = 1.5f;
    [SerializeField]
    private float m_collectDelay = 0.5f;

    #endregion

    #region Member Variables

    private List<GoldDrop> m_goldDrops = new List<GoldDrop>();

    #endregion

    #region Properties

    public static LootManager Instance { get; private set; }

    #endregion

    #region Unity Functions

    private void Awake()
    {
        Instance = this;
        CombatEncounter.OnComplete += OnCombatEncounterComplete;
    }

    private void OnDestroy()
    {
        CombatEncounter.OnComplete -= OnCombatEncounterComplete;

        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void Update()
    {
        PlayerController player = PlayerController.Instance;
        if (player == null || m_goldDrops.Count == 0)
        {
            return;
        }

        Vector3 playerPosition = player.transform.position;
        float sqrRadius = m_collectRadius * m_collectRadius;
        for (int i = m_goldDrops.Count - 1; i >= 0; --i)
        {
            GoldDrop drop = m_goldDrops[i];
            Vector3 offset = drop.Position - playerPosition;
            offset.y = 0.0f;
            if (Time.time >= drop.CollectableTime && offset.sqrMagnitude <= sqrRadius)
            {
                Collect(drop);
                m_goldDrops.RemoveAt(i);
            }
        }
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Drops a_amount gold at a_position for the player to pick up.
    /// </summary>
    public void SpawnGold(Vector3 a_position, int a_amount)
    {
        if (a_amount <= 0)
        {
            return;
        }

        GoldDrop drop = new GoldDrop()
        {
            Position = a_position,
            Amount = a_amount,
            CollectableTime = Time.time + m_collectDelay
        };

        if (m_goldPrefab != null)
        {
            drop.Instance = Instantiate(m_goldPrefab, a_position, Quaternion.identity);
        }

        m_goldDrops.Add(drop);
    }

    #endregion

    #region Private Functions

    private void Collect(GoldDrop a_drop)
    {
        Player player = Player.Instance;
        if (player != null)
        {
            PlayerGoldStat gold = player.Gold;
            gold.Set(gold.Get() + a_drop.Amount);
        }

        if (a_drop.Instance != null)
        {
            ObjectUtils.Destroy(a_drop.Instance);
        }
    }

    private void OnCombatEncounterComplete(CombatEncounter a_combatEncounter)
    {
        for (int i = 0; i < m_goldDrops.Count; ++i)
        {
            Collect(m_goldDrops[i]);
        }
        m_goldDrops.Clear();
    }

    #endregion
}
