/*
 * Revives fallen allies through a channelled animation that enemy hits can slow down. Check scans
 * the actor's team for Norse AI actors with non-negative Power whose running ActionDead has an
 * active ragdoll. Begin copies that list, so Check must run first for the current targets to be
 * used. When the opening animation state exits, a reanimation timer starts, and Process feeds its
 * 0–1 progress to the animator and, through the curve, to each target's manual reanimation.
 * Qualifying hits push that timer back and stop one numbered effect each, and the closing state's
 * exit calls Complete.
 */
using Fentera;
using Fentera.Cameras;
using System.Collections.Generic;
using UnityEngine;

public class ActionSelfSkeletonJack : Action, IActionCondition
{
    [SerializeField]
    private float m_cooldown = default(float);
    [SerializeField]
    private int m_hits = 3;
    [SerializeField]
    private string m_animation = "Jack";
    [SerializeField]
    private string m_animationOut = "JackEnd";
    [SerializeField]
    private string m_animationVariable = "Jack";
    [SerializeField]
    private float m_reanimateDuration = 5f;
    /// <summary>
    /// Seconds added to the reanimation start time per qualifying hit, which lowers progress by
    /// offset / m_reanimateDuration: with 0.5 and 5 s, each hit takes progress back by 0.1.
    /// </summary>
    [SerializeField]
    private float m_reanimateHitOffset = 0.5f;
    [SerializeField]
    private AnimationCurve m_reanimateCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    /// <summary>
    /// Time.time when the opening animation state exited; null before that and again once
    /// reanimation finishes or is cancelled, so it also marks whether reanimation is under way.
    /// </summary>
    private float? m_reanimateTime;
    private float m_nextAvailableTime;
    private int m_hitCount;
    private bool m_forceBlockReleased;
    /// <summary>
    /// Targets for the current run, filled from the query in Begin and cleared in Complete; kept
    /// apart from the query list so a later Check cannot change the set mid-action.
    /// </summary>
    private List<ActionDead> m_targetActions = new List<ActionDead>();
    private List<ActionDead> m_targetActionsQuery = new List<ActionDead>();

    private AIController Controller
    {
        get
        {
            return Actor.GetComponent<AIController>();
        }
    }

    private AnimatorProxy Animator
    {
        get
        {
            return Controller.Animator;
        }
    }

    private Targetable Targetable
    {
        get
        {
            return Actor.GetComponent<Targetable>();
        }
    }

    private bool IsCoolingDown
    {
        get
        {
            return m_nextAvailableTime > Time.time;
        }
    }

    private float Cooldown
    {
        get
        {
            return m_cooldown * Controller.CooldownMultiplier;
        }
    }

    public override bool Begin()
    {
        if (!base.Begin())
            return false;

        m_targetActions.AddRange(m_targetActionsQuery);

        m_nextAvailableTime = Time.time + Cooldown;

        var animator = Animator;
        if (animator != null)
        {
            animator.Trigger(m_animation);
            // Exiting the opening state starts reanimation; exiting the closing state ends the
            // action. Complete clears both delegates.
            animator.SetStateExitedDelegate(m_animation, OnAnimationExit);
            animator.SetStateExitedDelegate(m_animationOut, OnAnimationOutExit);
            animator.SetFloat(UnityEngine.Animator.StringToHash(m_animationVariable), 0f);
        }

        var controller = Controller;
        // One ForceBlock level is held for the whole action. OnHitBy may release it early, and
        // Complete releases it only if no hit has, so the counter stays balanced.
        ++controller.ForceBlock;
        controller.OnHitBy += OnHitBy;

        var effectSet = controller.EffectSet;
        var model = controller.Model;
        // Start effects are numbered from 1, matching the incremented hit count that OnHitBy uses
        // when stopping them.
        for (var i = 0; i < m_hits; ++i)
            effectSet.Trigger("jack" + (i + 1) + "_start", model);

        return true;
    }

    public override bool Process()
    {
        if (!base.Process())
            return false;

        if (m_reanimateTime != null)
        {
            // Example: 2 s after the start time with a 5 s duration gives 0.4; Clamp01 caps it at
            // exactly 1, which the equality check below relies on.
            var reanimateProgress = Mathf.Clamp01((Time.time - m_reanimateTime.Value) / m_reanimateDuration);
            var animator = Animator;
            animator.SetFloat(UnityEngine.Animator.StringToHash(m_animationVariable), reanimateProgress);

            ProcessReanimate(reanimateProgress);

            if (reanimateProgress == 1f)
            {
                // Cleared before CompleteReanimate so that Complete does not also cancel a
                // reanimation that has already finished.
                m_reanimateTime = null;
                CompleteReanimate();
            }
        }

        return true;
    }

    public override void Complete()
    {
        var animator = Animator;
        if (animator != null)
        {
            animator.SetStateExitedDelegate(m_animation, null);
            animator.SetStateExitedDelegate(m_animationOut, null);
            animator.ResetTrigger(m_animation);
        }

        // A reanimation still under way when the action ends is cancelled on each running target
        // instead of completed.
        if (m_reanimateTime != null)
        {
            CancelReanimate();
            m_reanimateTime = null;
        }

        var controller = Controller;
        if (!m_forceBlockReleased)
            --controller.ForceBlock;
        m_forceBlockReleased = false;
        controller.OnHitBy -= OnHitBy;

        var effectSet = controller.EffectSet;
        var model = controller.Model;
        // Stops only the effects no hit has stopped: with m_hits = 3 and one hit, jack2_stop and
        // jack3_stop are triggered here.
        for (var i = m_hitCount; i < m_hits; ++i)
            effectSet.Trigger("jack" + (i + 1) + "_stop", model);

        m_targetActions.Clear();

        m_hitCount = 0;

        base.Complete();
    }

    private void OnAnimationExit(AnimatorStateInfo? a_stateInfo)
    {
        m_reanimateTime = Time.time;
        BeginReanimate();
    }

    private void OnAnimationOutExit(AnimatorStateInfo? a_stateInfo)
    {
        Complete();
    }

    private void OnHitBy(Hit a_hit)
    {
        var effect = a_hit.Effect;
        // Hits whose effect has no container are ignored entirely; they neither count nor delay
        // reanimation.
        if (effect.Container == null)
            return;
        
        if ((effect.Container.Category & (CombatCategory.Melee | CombatCategory.AirMelee | CombatCategory.Ranged)) != 0)
        {
            var controller = Controller;

            // With m_hits = 3, the second hit releases the ForceBlock taken in Begin. Later hits
            // and Complete leave it alone.
            if (++m_hitCount >= m_hits - 1 && !m_forceBlockReleased)
            {
                --controller.ForceBlock;
                m_forceBlockReleased = true;
            }

            // A hit that lands before reanimation starts still counts but delays nothing.
            if (m_reanimateTime != null)
                m_reanimateTime += m_reanimateHitOffset;

            var effectSet = controller.EffectSet;
            var model = controller.Model;
            // m_hitCount is already incremented, so the first qualifying hit stops jack1_stop.
            effectSet.Trigger("jack" + m_hitCount + "_stop", model);
        }
    }

    private void BeginReanimate()
    {
        // Each of the four reanimation helpers skips targets whose ActionDead is no longer
        // running, so an ally that left the dead state after Begin is not touched.
        for (var i = 0; i < m_targetActions.Count; ++i)
        {
            var action = m_targetActions[i];
            if (action.IsRunning)
                action.BeginManualReanimate();
        }
    }

    private void ProcessReanimate(float a_progress)
    {
        // Curve output is clamped so a curve that overshoots still gives targets a value in 0..1.
        a_progress = Mathf.Clamp01(m_reanimateCurve.Evaluate(a_progress));

        for (var i = 0; i < m_targetActions.Count; ++i)
        {
            var action = m_targetActions[i];
            if (action.IsRunning)
                action.ProcessManualReanimate(a_progress);
        }
    }

    private void CompleteReanimate()
    {
        for (var i = 0; i < m_targetActions.Count; ++i)
        {
            var action = m_targetActions[i];
            if (action.IsRunning)
                action.CompleteManualReanimate();
        }
    }

    private void CancelReanimate()
    {
        for (var i = 0; i < m_targetActions.Count; ++i)
        {
            var action = m_targetActions[i];
            if (action.IsRunning)
                action.CancelManualReanimate();
        }
    }

    private void UpdateTargetActionsQuery()
    {
        m_targetActionsQuery.Clear();

        var self = Targetable;
        var targets = self.EnumerateAll(self.Team);
        for (var i = 0; i < targets.size; ++i)
        {
            var target = targets[i];

            var controller = target.GetComponent<AIController>();
            // Keeps only Norse creatures with non-negative Power, then only actors whose running
            // ActionDead is in ragdoll.
            if (controller == null || controller.CreatureType != CreatureType.Norse || controller.Power < 0)
                continue;

            var actor = target.GetComponent<Actor>();
            if (actor == null)
                continue;

            var action = actor.GetRunningAction<ActionDead>();
            if (action == null || !action.IsRagdollActive)
                continue;

            m_targetActionsQuery.Add(action);
        }
    }

    #region IActionCondition
    public int CheckCost
    {
        get
        {
            return 50;
        }
    }

    public bool Check()
    {
        if (IsCoolingDown)
            return false;

        // Rebuilds the query on every check; Begin uses whatever list the last Check left.
        UpdateTargetActionsQuery();
        if (m_targetActionsQuery.Count == 0)
            return false;

        return true;
    }
    #endregion
}
