using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on something the AI fight (the player): keeps the AI that have it as their target in rings
/// by distance (melee inner, melee outer, ranged) and hands out the two attacker slots, one melee
/// and one ranged, in turn, with a wait between two attacks of a kind.
/// </summary>
public class AITarget : MonoBehaviour
{
    #region Inspector Variables

    [SerializeField]
    private int m_aiAllowedInInnerCircle = 3;
    [SerializeField]
    private AIAttackTiming m_attackTimingMelee = new AIAttackTiming();

    #endregion

    #region Member Variables

    /// <summary>
    /// The attacker slots and who held them last; the AI manager frees them when an attack ends.
    /// </summary>
    [System.NonSerialized]
    public AIController MeleeAttacker;
    [System.NonSerialized]
    public AIController RangedAttacker;
    [System.NonSerialized]
    public AIController LastMeleeAttacker;
    [System.NonSerialized]
    public AIController LastRangedAttacker;

    /// <summary>
    /// The faction of the last AI that landed an attack.
    /// </summary>
    [System.NonSerialized]
    public CreatureType LastBeatFaction = CreatureType.NONE;

    /// <summary>
    /// Set when an AI that was being beaten took a slot for itself: until the slots are free again
    /// it stays the only attacker.
    /// </summary>
    [System.NonSerialized]
    public bool AntiBully;

    private List<AIController> m_ai = new List<AIController>();
    private BetterList<AIController> m_meleeInner = new BetterList<AIController>();
    private BetterList<AIController> m_meleeOuter = new BetterList<AIController>();
    private BetterList<AIController> m_ranged = new BetterList<AIController>();

    private Targetable m_targetable;
    private float m_nextMeleeAttackTime;
    private float m_nextRangedAttackTime;
    private AIController m_lastFrameMeleeAttacker;
    private AIController m_lastFrameRangedAttacker;

    #endregion

    #region Properties

    /// <summary>
    /// Every AI that has this as its target.
    /// </summary>
    public List<AIController> AI
    {
        get { return m_ai; }
    }

    public BetterList<AIController> MeleeInner
    {
        get { return m_meleeInner; }
    }

    public BetterList<AIController> MeleeOuter
    {
        get { return m_meleeOuter; }
    }

    public BetterList<AIController> Ranged
    {
        get { return m_ranged; }
    }

    /// <summary>
    /// How many AI the inner melee ring takes.
    /// </summary>
    public int AIAllowedInInnerCircle
    {
        get { return m_aiAllowedInInnerCircle; }
    }

    public Targetable Targetable
    {
        get
        {
            if (m_targetable == null)
            {
                m_targetable = GetComponent<Targetable>();
            }
            return m_targetable;
        }
    }

    #endregion

    #region Unity Functions

    private void Update()
    {
        m_ai.RemoveAll(ai => ai == null);

        UpdateRings();
        UpdateAttackers();
    }

    #endregion

    #region Public Functions

    public void OnAIAdded(AIController a_ai)
    {
        UpdateRings();
    }

    public void OnAIRemoved(AIController a_ai)
    {
        m_meleeInner.Remove(a_ai);
        m_meleeOuter.Remove(a_ai);
        m_ranged.Remove(a_ai);
    }

    /// <summary>
    /// The next attack of a kind comes after the usual wait plus a_addedTime.
    /// </summary>
    public void TriggerNextAttackTime(float a_addedTime, bool a_ranged)
    {
        if (a_ranged)
        {
            m_nextRangedAttackTime = Time.time + GetRangedInterval() + a_addedTime;
        }
        else
        {
            m_nextMeleeAttackTime = Time.time + m_attackTimingMelee.GetInterval() + a_addedTime;
        }
    }

    /// <summary>
    /// The next melee attack may come a_addedTime from now (at once for zero).
    /// </summary>
    public void DelayNextAttackTime(float a_addedTime)
    {
        m_nextMeleeAttackTime = Time.time + a_addedTime;
    }

    /// <summary>
    /// The target got away from the melee attacker: the slot is free again after the usual wait.
    /// </summary>
    public void TargetEvaded()
    {
        if (MeleeAttacker != null)
        {
            LastMeleeAttacker = MeleeAttacker;
            MeleeAttacker = null;
        }
        TriggerNextAttackTime(0.0f, false);
    }

    /// <summary>
    /// After the target was knocked down it gets time to stand up before the next attacks.
    /// </summary>
    public void GiveKnockDownBonusTime()
    {
        float time = Time.time + AIManager.Instance.TimeAfterKnockdownUntilNormalAttacks.Value;
        m_nextMeleeAttackTime = Mathf.Max(m_nextMeleeAttackTime, time);
        m_nextRangedAttackTime = Mathf.Max(m_nextRangedAttackTime, time);
    }

    /// <summary>
    /// Whether the target's running action repels attacks more strongly than a_reflection.
    /// </summary>
    public bool IsTargetRepellent(TargetabilityReflection a_reflection)
    {
        Actor actor = GetComponent<Actor>();
        IActionRepel repel = actor != null ? actor.GetRunningAction<IActionRepel>() : null;
        return repel != null && repel.Repellent > (int)a_reflection;
    }

    #endregion

    #region Private Functions

    private float GetRangedInterval()
    {
        AIManager aiManager = AIManager.Instance;
        AIAttackTiming timing = aiManager != null ? aiManager.AttackTimingRanged : null;
        return timing != null ? timing.GetInterval() : m_attackTimingMelee.GetInterval();
    }

    /// <summary>
    /// The nearest AI go in the inner ring (up to the number allowed), the others within the outer
    /// radius of their faction in the outer ring, the rest in the ranged ring.
    /// </summary>
    private void UpdateRings()
    {
        m_meleeInner.Clear();
        m_meleeOuter.Clear();
        m_ranged.Clear();

        AIManager aiManager = AIManager.Instance;
        if (aiManager == null)
        {
            return;
        }

        Vector3 position = transform.position;
        List<AIController> byDistance = new List<AIController>(m_ai);
        byDistance.RemoveAll(ai => ai == null);
        byDistance.Sort((a, b) => (a.transform.position - position).sqrMagnitude.CompareTo((b.transform.position - position).sqrMagnitude));

        for (int i = 0; i < byDistance.Count; ++i)
        {
            AIController ai = byDistance[i];
            AIManager.AIManagerData data = aiManager.GetFactionAIData(ai.CreatureType);
            float distance = Vector3.Distance(ai.transform.position, position);

            if (data != null && distance <= data.InnerRadius && m_meleeInner.size < m_aiAllowedInInnerCircle)
            {
                m_meleeInner.Add(ai);
            }
            else if (data != null && distance <= data.OuterRadius)
            {
                m_meleeOuter.Add(ai);
            }
            else
            {
                m_ranged.Add(ai);
            }
        }
    }

    /// <summary>
    /// A freed slot waits for the usual time; an empty slot whose time has come goes to the nearest
    /// AI of its kind.
    /// </summary>
    private void UpdateAttackers()
    {
        float time = Time.time;

        if (m_lastFrameMeleeAttacker != null && MeleeAttacker == null)
        {
            m_nextMeleeAttackTime = Mathf.Max(m_nextMeleeAttackTime, time + m_attackTimingMelee.GetInterval());
        }
        if (m_lastFrameRangedAttacker != null && RangedAttacker == null)
        {
            m_nextRangedAttackTime = Mathf.Max(m_nextRangedAttackTime, time + GetRangedInterval());
        }

        if (AntiBully)
        {
            if (MeleeAttacker != null || RangedAttacker != null)
            {
                m_lastFrameMeleeAttacker = MeleeAttacker;
                m_lastFrameRangedAttacker = RangedAttacker;
                return;
            }
            AntiBully = false;
        }

        if (MeleeAttacker == null && time >= m_nextMeleeAttackTime)
        {
            MeleeAttacker = FindAttacker(m_meleeInner, AIMode.Melee);
        }
        if (RangedAttacker == null && time >= m_nextRangedAttackTime)
        {
            RangedAttacker = FindAttacker(m_ranged, AIMode.Ranged);
            if (RangedAttacker == null)
            {
                RangedAttacker = FindAttacker(m_meleeOuter, AIMode.Ranged);
            }
        }

        m_lastFrameMeleeAttacker = MeleeAttacker;
        m_lastFrameRangedAttacker = RangedAttacker;
    }

    private static AIController FindAttacker(BetterList<AIController> a_ring, AIMode a_mode)
    {
        for (int i = 0; i < a_ring.size; ++i)
        {
            AIController ai = a_ring[i];
            if (ai != null && ai.Mode == a_mode)
            {
                Destroyable destroyable = ai.GetComponent<Destroyable>();
                if (destroyable == null || !destroyable.IsDead)
                {
                    return ai;
                }
            }
        }
        return null;
    }

    #endregion
}
