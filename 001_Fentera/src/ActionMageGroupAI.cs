/*
 * Coordinates a group of mage actors through state shared by every instance, so that one mage at a
 * time performs a group effect. Each mage joins the shared static list in Begin and leaves it in
 * Complete or OnDestroy. The first mage in the list runs the group timing. A selected mage tracks
 * its own effect through the started and done conditions and then hands control back. Check
 * exposes "selected but not yet started" as a condition for other actions.
 */
using Fentera;
using System.Collections.Generic;
using UnityEngine;

public class ActionMageGroupAI : Action, IActionCondition {

    [SerializeField]
    private ConditionAND m_canDoEffectCondition;

    [SerializeField]
    private ConditionAND m_startedEffectCondition;

    [SerializeField]
    private ConditionAND m_doneEffectCondition;

    [SerializeField]
    private CombatEffectContainer m_effect;

    protected override void Start() {
        base.Start();
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        mages.Remove(this);
    }

    public override bool Begin() {
        if (!base.Begin()) {
            return false;
        }

        mages.Add(this);

        groupAI.destroyables.Add(Actor.GetComponent<Destroyable>());

        if (groupAI.playerTarget == null) {
            groupAI.playerTarget = Player.Instance.PlayerController.Targetable;
        }

        return true;
    }

    public override bool Process() {
        if (!base.Process()) {
            return false;
        }

        // The selected mage marks the effect as started once, then on the done condition releases
        // the slot, schedules the next effect and uses up one orb.
        if (groupAI.mageDoingEffect == this) {
            if (!groupAI.effectStarted && m_startedEffectCondition.Check()) {
                groupAI.effectStarted = true;
            }

            if (m_doneEffectCondition.Check()) {
                groupAI.mageDoingEffect = null;
                groupAI.effectStarted = false;
                SetNextEffectTime();
                groupAI.numOrbsToThrow--;
            }
        } else if (mages[0] == this) {
            DoProcess();
        }

        return true;
    }

    private void DoProcess() {
        // Stage 0 arms a volley. After 14–18 s the first effect may start. The volley ends when
        // numOrbsToThrow reaches 0 and the group drops back to stage 0 to re-arm.
        if (groupAI.aiStage == 0) {
            ++groupAI.aiStage;
            groupAI.nextEffectTime = Time.time + Random.Range(14.0F, 18.0F);
            // The integer Random.Range excludes its upper bound, so a volley is 3 or 4 orbs.
            groupAI.numOrbsToThrow = Random.Range(3, 5);
        } else if (groupAI.numOrbsToThrow <= 0) {
            --groupAI.aiStage;
        } else if (!groupAI.mageDoingEffect && Time.time >= groupAI.nextEffectTime) {
            ChooseMageForEffect();
        }
    }

    private void ChooseMageForEffect() {
        if (mages.Count == 0) {
            groupAI.mageDoingEffect = null;
            return;
        }

        // The first mage whose can-do condition passes is preferred. If none passes, a random mage
        // is chosen anyway.
        for (int i = 0; i < mages.Count; ++i) {
            if (mages[i].MageCanDoEffect()) {
                groupAI.mageDoingEffect = mages[i];
                return;
            }
        }

        groupAI.mageDoingEffect = mages[Random.Range(0, mages.Count)];
    }

    private void SetNextEffectTime() {
        // With the default interval (0.25, 0.25), the next orb may start 0.25 s after the previous
        // one finishes.
        groupAI.nextEffectTime = Time.time +
            Random.Range(groupAI.effectInterval.x, groupAI.effectInterval.y);
    }

    public override void Complete() {
        mages.Remove(this);
        
        // If the leaving mage held the effect, the effect is reassigned at once without waiting
        // for nextEffectTime, and the new holder starts unstarted.
        if (groupAI.mageDoingEffect == this) {
            ChooseMageForEffect();
            groupAI.effectStarted = false;
        }

        base.Complete();
    }

    class MageGroupAI {
        public List<Destroyable> destroyables = new List<Destroyable>();
        public Targetable playerTarget;
        public float nextEffectTime = float.MaxValue;
        public Vector2 effectInterval = new Vector2(0.25F, 0.25F);
        public int aiStage;
        public ActionMageGroupAI mageDoingEffect;
        public bool effectStarted;
        public int numOrbsToThrow;
    }
    
    public bool MageCanDoEffect() {
        return m_canDoEffectCondition.Check();
    }

    public int CheckCost {
        get { return 10; }
    }

    /// <summary>
    /// True only while this mage holds the effect and its started condition has not yet fired.
    /// </summary>
    public bool Check() {
        return groupAI.mageDoingEffect == this && !groupAI.effectStarted;
    }

    /// <summary>
    /// Static fields, so all instances share one list and one group state.
    /// </summary>
    static List<ActionMageGroupAI> mages = new List<ActionMageGroupAI>();
    static MageGroupAI groupAI = new MageGroupAI();
}
