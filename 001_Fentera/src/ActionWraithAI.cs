/*
 * Runs a staged boss fight. Each time the actor's health fraction falls below the next threshold,
 * it sets a disappeared flag and spawns a ring of life-drain minions and a ring of ghost minions
 * around the average of the nav points near the player, then advances the stage. The flag stays
 * set until the reappear time passes. That time is either the stage's reappearTime or, when the
 * last life-drain minion dies, the current time. After a stage with a positive
 * ghostSpawnFrequency, single ghosts keep spawning at random angles on that interval, up to
 * m_maxGhostMinions tracked at once. Check exposes the flag as an action condition, and Complete
 * unhooks and force-kills every tracked minion.
 */
using Fentera;
using Fentera.Cameras;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ActionWraithAI : Action, IActionCondition, ICombatEffectContainer
{
    /// <summary>
    /// Stages in the order they are entered; their count also sets the spacing of the health
    /// thresholds in SetNextStagePercent.
    /// </summary>
    [SerializeField] StageData[] m_stages;
    /// <summary>
    /// Only the periodic single spawns check this cap; the ring of ghosts spawned when a stage is
    /// entered ignores it.
    /// </summary>
    [SerializeField] int m_maxGhostMinions = 8;

    private Controller m_controller;
    private Targetable m_targetable;
    private Destroyable m_destroyable;
    private Targetable m_playerTarget;

    private AISpawnerWraith m_spawner;

    /// <summary>
    /// Number of stages entered so far, so m_stages[m_aiStage - 1] is the current stage and
    /// m_stages[m_aiStage] is the next one.
    /// </summary>
    private int m_aiStage;

    private bool m_wraithDisappear;
    /// <summary>
    /// PositiveInfinity means no timed return; the flag then clears only after the last life-drain
    /// minion is destroyed.
    /// </summary>
    private float m_reappearTime = float.PositiveInfinity;

    private float m_nextStagePercent;

    private List<Destroyable> m_spawnedLifeDrainMinions = new List<Destroyable>();
    private List<Destroyable> m_spawnedMinions = new List<Destroyable>();

    /// <summary>
    /// MaxValue keeps periodic ghost spawning off until a stage with a positive frequency starts
    /// it.
    /// </summary>
    private float m_nextGhostSpawnTime = float.MaxValue;

    private CombatEffect[] m_cachedCombatEffects;

    protected override void Start()
    {
        base.Start();
        m_controller = Actor.GetComponent<Controller>();
        m_targetable = Actor.GetComponent<Targetable>();
        m_destroyable = Actor.GetComponent<Destroyable>();
        // The cast yields null when the AI's spawner is not an AISpawnerWraith, and every spawn
        // path then does nothing.
        m_spawner = Actor.GetComponent<AI>().Spawner as AISpawnerWraith;
    }

    public override bool Begin()
    {
        if (!base.Begin())
            return false;

        m_aiStage = 0;
        m_nextGhostSpawnTime = float.MaxValue;
        SetNextStagePercent();

        // The player's Targetable is looked up once and reused in later runs of this action.
        if (m_playerTarget == null)
            m_playerTarget = Player.Instance.PlayerController.Targetable;

        return true;
    }

    public override bool Process()
    {
        if (!base.Process())
            return false;

        ProcessStage();

        return true;
    }

    void ProcessStage()
    {
        // This runs before the disappear check, so periodic ghosts keep spawning while the Wraith
        // is gone.
        if (m_aiStage > 0 && Time.time > m_nextGhostSpawnTime)
        {
            StageData currentAIStage = m_stages[m_aiStage - 1];

            if (m_spawnedMinions.Count < m_maxGhostMinions)
                SpawnSingleGhostMinion(currentAIStage.ghostsRadius);

            // The next spawn is timed from now, so a frequency of zero or less turns periodic
            // spawning off again.
            if (currentAIStage.ghostSpawnFrequency > 0)
                m_nextGhostSpawnTime = Time.time + currentAIStage.ghostSpawnFrequency;
            else
                m_nextGhostSpawnTime = float.MaxValue;
        }

        // Process Wraith disappear & wait for all life drain minions destroyed.
        if (m_wraithDisappear)
        {
            // check reappear timer
            if (Time.time > m_reappearTime)
            {
                m_wraithDisappear = false;
                m_reappearTime = float.PositiveInfinity;
            }

            // While disappeared, the health thresholds are not checked, so damage taken meanwhile
            // cannot skip ahead to the next stage.
            return;
        }

        // check stage
        float currHealthPercent = m_destroyable.CurrentHealth / (float)m_destroyable.MaxHealth;

        // Example with 3 stages: the thresholds are 0.75, 0.5, 0.25 and then 0, so health at 0.7
        // of max enters stage 1.
        if (currHealthPercent < m_nextStagePercent)
        {
            // All stages are used up, so a threshold of NegativeInfinity stops this branch from
            // ever matching again.
            if (m_aiStage >= m_stages.Length)
            {
                m_nextStagePercent = float.NegativeInfinity;
                return;
            }

            m_wraithDisappear = true;

            StageData newAIStage = m_stages[m_aiStage];

            // set reappear timer
            if (newAIStage.reappearTime > 0f)
                m_reappearTime = Time.time + newAIStage.reappearTime;
            else
                m_reappearTime = float.PositiveInfinity;

            // start spawning life drain minions
            Vector3 basePos = Vector3.zero;
            // The ring centre is the mean of the nav points in range of the player; with no points
            // it stays at the world origin.
            List<Vector3> levelPts = LevelManager.Instance.CurrentLevel.GetNavPointsInRange(m_playerTarget.transform.position, new Vector2(0f, 12f));

            if (levelPts.Count > 0)
            {
                for (int i = 0; i < levelPts.Count; i++)
                    basePos += levelPts[i];

                basePos /= (float)levelPts.Count;
            }

            // (1,0,1) has length √2, so a radius of 9 places a minion about 12.7 units from the
            // centre before it snaps to the closest nav point.
            Vector3 baseForward = new Vector3(1f, 0f, 1f);
            // Spreads the minions evenly around the circle: 2 life-drain ghosts are placed 180
            // degrees apart at angles 0 and 180.
            float angle = 360f / (float)newAIStage.lifeDrainGhosts;

            for (int i = 0; i < newAIStage.lifeDrainGhosts && m_spawner != null; ++i)
            {
                Vector3 pos = LevelManager.Instance.CurrentLevel.GetClosestNavPoint(basePos + (Quaternion.AngleAxis(angle * i, Vector3.up) * baseForward * newAIStage.lifeDrainRadius));
                Quaternion rot = Quaternion.identity;
                Vector3 lookDir = m_playerTarget.transform.position - pos;
                // Skips LookRotation when a minion lands exactly on the player, because the look
                // direction would then be zero.
                if (lookDir.sqrMagnitude > 0.0f)
                {
                    lookDir.Normalize();
                    rot = Quaternion.LookRotation(lookDir);
                }

                AI aiSpawned = m_spawner.SpawnLifeDrainMinion(pos, rot);
                Destroyable destroyable = aiSpawned.GetComponent<Destroyable>();
                // OnLifeDrainMinionAIDestroyed removes the minion from the list and can bring the
                // Wraith back early.
                destroyable.OnDestroyed += OnLifeDrainMinionAIDestroyed;
                m_spawnedLifeDrainMinions.Add(destroyable);
            }

            // start spawning ghost ai
            angle = 360f / (float)newAIStage.ghosts;
            for (int i = 0; i < newAIStage.ghosts; ++i)
                SpawnGhostMinion(newAIStage.ghostsRadius, basePos, baseForward, angle * i);

            // Setting the time to now makes the first periodic ghost spawn on the next
            // ProcessStage call.
            if (newAIStage.ghostSpawnFrequency > 0)
                m_nextGhostSpawnTime = Time.time;

            ++m_aiStage;
            SetNextStagePercent();
        }
    }

    private void SpawnSingleGhostMinion(float a_ghostRadius)
    {
        Vector3 basePos = Vector3.zero;
        List<Vector3> levelPts = LevelManager.Instance.CurrentLevel.GetNavPointsInRange(m_playerTarget.transform.position, new Vector2(0f, 12f));
        if (levelPts.Count > 0)
        {
            for (int i = 0; i < levelPts.Count; i++)
                basePos += levelPts[i];

            basePos /= (float)levelPts.Count;
        }

        Vector3 baseForward = new Vector3(1f, 0f, 1f);
        // Uses the same ring geometry as a stage spawn, but at a random angle in 0–360 degrees.
        SpawnGhostMinion(a_ghostRadius, basePos, baseForward, Random.Range(0f, 360f));
    }

    private void SpawnGhostMinion(float a_ghostRadius, Vector3 a_centrePos, Vector3 a_forward, float a_angle)
    {
        if (m_spawner == null)
            return;

        Vector3 pos = LevelManager.Instance.CurrentLevel.GetClosestNavPoint(a_centrePos + (Quaternion.AngleAxis(a_angle, Vector3.up) * a_forward * a_ghostRadius));
        Quaternion rot = Quaternion.identity;
        Vector3 lookDir = m_playerTarget.transform.position - pos;
        if (lookDir.sqrMagnitude > 0.0f)
        {
            lookDir.Normalize();
            rot = Quaternion.LookRotation(lookDir);
        }

        AI aiSpawned = m_spawner.SpawnGhostMinion(pos, rot);
        Destroyable destroyable = aiSpawned.GetComponent<Destroyable>();
        destroyable.OnDestroyed += OnMinionAIDestroyed;
        m_spawnedMinions.Add(destroyable);
    }

    private void OnLifeDrainMinionAIDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
    {
        a_destroyable.OnDestroyed -= OnLifeDrainMinionAIDestroyed;
        m_spawnedLifeDrainMinions.Remove(a_destroyable);

        // Setting the time to now ends the disappearance on the next ProcessStage, since the check
        // there uses a strict greater-than.
        if (m_spawnedLifeDrainMinions.Count == 0)
            m_reappearTime = Time.time; // Wraith reappears ASAP
    }

    private void OnMinionAIDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
    {
        a_destroyable.OnDestroyed -= OnMinionAIDestroyed;
        m_spawnedMinions.Remove(a_destroyable);
    }

    private void SetNextStagePercent()
    {
        // InverseLerp over -1..N maps stage s to (s+1)/(N+1). With N = 3, stage 0 gives 1 - 0.25 =
        // 0.75 and stage 3 gives 0.
        m_nextStagePercent = 1f - Mathf.InverseLerp(-1f, m_stages.Length, m_aiStage);
    }

    public override void Complete()
    {
        for (int i = 0; i < m_spawnedMinions.Count; ++i)
        {
            // The handler is removed before ForceKill so that, if the kill raises OnDestroyed,
            // nothing is removed from the list being indexed.
            Destroyable destroyable = m_spawnedMinions[i];
            destroyable.OnDestroyed -= OnMinionAIDestroyed;
            m_spawnedMinions[i].ForceKill(this);
        }
        m_spawnedMinions.Clear();

        for (int i = 0; i < m_spawnedLifeDrainMinions.Count; ++i)
        {
            Destroyable destroyable = m_spawnedLifeDrainMinions[i];
            destroyable.OnDestroyed -= OnLifeDrainMinionAIDestroyed;
            m_spawnedLifeDrainMinions[i].ForceKill(this);
        }
        m_spawnedLifeDrainMinions.Clear();

        // Only the flag is cleared here; m_reappearTime keeps whatever value it had.
        m_wraithDisappear = false;

        base.Complete();
    }

    public int CheckCost { get { return 1; } }

    /// <summary>
    /// True while the Wraith is disappeared and waiting for its timer or for its life-drain minions
    /// to die.
    /// </summary>
    public bool Check()
    {
        return m_wraithDisappear;
    }

    public Targetable Source
    {
        get { return m_targetable; }
    }

    public Model Model
    {
        get { return m_controller.Model; }
    }

    public EffectSet EffectSet
    {
        get { return m_controller.EffectSet; }
    }

    public CombatSourceInfo CombatSourceInfo
    {
        // Built again on every access from the actor's Targetable as the primary source.
        get { return CombatUtils.GetCombatSourceInfo(Source, CombatSource.Primary); }
    }

    CombatCategory ICombatEffectContainer.Category
    {
        get { return CombatCategory.LightMelee; }
    }

    public CombatStage Stage
    {
        get { return CombatStage.Start; }
    }

    public bool IsBlockable
    {
        get { return false; }
    }

    public bool IsInterceptable
    {
        get { return false; }
    }

    public bool IgnoreBlock
    {
        get { return true; }
    }

    public CombatEffect[] CombatEffects
    {
        get
        {
            // Child CombatEffects are collected on first access and cached, so children added
            // later are not picked up.
            if (m_cachedCombatEffects == null)
                m_cachedCombatEffects = ObjectUtils.GetChildren<CombatEffect>(this.transform).ToArray();

            return m_cachedCombatEffects;
        }
    }

    [System.Serializable]
    class StageData
    {
        /// <summary>
        /// Number of ghosts in the ring spawned when this stage is entered.
        /// </summary>
        public int ghosts = 0;
        public float ghostSpawnFrequency = 0f;
        [Tooltip("If 'Reappear Time' is greater than '0' it is used as a timer for the Wraith to return, otherwise it returns after the summoned ghosts are defeated.")]
        public float reappearTime = 0f;

        /// <summary>
        /// Life-drain minions spawned on entering the stage; their deaths can end the disappearance
        /// early.
        /// </summary>
        public int lifeDrainGhosts = 2;
        public float lifeDrainRadius = 9f;
        public float ghostsRadius = 6f;
    }
}
