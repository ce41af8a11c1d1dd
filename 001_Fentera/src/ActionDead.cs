/*
 * Runs a character's death from Begin to Complete. Begin switches off the NavMeshAgent, plays the
 * death trigger and rolls once for a timed rise. Process ends the action once Reanimate has run or
 * the Destroyable is no longer dead. A manual reanimation clears the timed rise, and cancelling it
 * does not roll again, so the character then lies dead until something else revives it. Reanimate
 * removes the left-behind ragdoll, shows the model, turns the agent back on and hands
 * m_reanimateHealth to Destroyable.Reanimate.
 */
using Fentera;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Holds a character while it is dead: its ragdoll lies in the level until it is reanimated. It
/// may rise again by itself (a chance and a delay, which the AI controller's modifiers change), or
/// another character may reanimate it by hand (BeginManualReanimate, then ProcessManualReanimate
/// until CompleteManualReanimate or CancelManualReanimate). Reanimated, it gets back a part of its
/// health and the action ends.
/// </summary>
public class ActionDead : Action
{
    #region Inspector Variables

    [SerializeField]
    private string m_animation = "Death";
    [SerializeField]
    private string m_reanimateAnimation = "Reanimate";
    [SerializeField]
    private string m_reanimateVariable = "Reanimate";
    [SerializeField]
    private float m_reanimateChance;
    /// <summary>
    /// Chance defaults to 0, and only a value above 0 can start a timed rise. At 0.25, a
    /// Random.value of 0.1 sets the timer and 0.6 does not.
    /// </summary>
    [SerializeField]
    private float m_reanimateDelay = 3.0f;
    [SerializeField]
    private float m_reanimateHealth = 1.0f;

    #endregion

    #region Member Variables

    /// <summary>
    /// When null, no timed rise is pending. It is cleared when the rise fires, when a manual
    /// reanimation starts and in Complete.
    /// </summary>
    private float? m_reanimateTime;
    private bool m_ragdollActive;
    private bool m_manualReanimate;
    private bool m_reanimated;
    /// <summary>
    /// Set only when this action switched off an agent that was enabled, so RestoreNavMesh never
    /// turns on an agent that was already off.
    /// </summary>
    private bool m_navMeshDisabled;

    #endregion

    #region Properties

    /// <summary>
    /// The character lies dead and no one is reanimating it.
    /// </summary>
    public bool IsRagdollActive
    {
        get { return IsRunning && m_ragdollActive && !m_manualReanimate; }
    }

    private AnimatorProxy Animator
    {
        get
        {
            Controller controller = ActorController;
            return controller != null ? controller.Animator : null;
        }
    }

    #endregion

    #region Action

    public override bool Begin()
    {
        if (!base.Begin())
        {
            return false;
        }

        m_ragdollActive = true;
        m_manualReanimate = false;
        m_reanimated = false;
        // Every field is reset here because the same action can run again after a reanimation.
        m_reanimateTime = null;

        AnimatorProxy animator = Animator;
        if (animator != null && !string.IsNullOrEmpty(m_animation))
        {
            animator.Trigger(m_animation);
        }

        NavMeshAgent agent = Actor.GetComponent<NavMeshAgent>();
        if (agent != null && agent.enabled)
        {
            agent.enabled = false;
            m_navMeshDisabled = true;
        }

        RollReanimate();

        return true;
    }

    public override bool Process()
    {
        if (!base.Process())
        {
            return false;
        }

        // Brought back by something else
        Destroyable destroyable = ActorDestroyable;
        // Returning false ends the action. This covers Reanimate having run and another system
        // reviving the Destroyable.
        if (m_reanimated || destroyable == null || !destroyable.IsDead)
        {
            return false;
        }

        // If Begin ran at 10 s with a delay of 3, the character rises on the first Process at or
        // after 13 s, unless a manual reanimation has started.
        if (m_reanimateTime != null && !m_manualReanimate && Time.time >= m_reanimateTime.Value)
        {
            // Cleared before Reanimate so the timed rise fires only once.
            m_reanimateTime = null;
            Reanimate();
            return false;
        }

        return true;
    }

    public override void Complete()
    {
        // Ending mid-reanimation goes through the cancel path, so the stop effect plays and the
        // animator variable goes back to 0.
        if (m_manualReanimate)
        {
            CancelManualReanimate();
        }

        m_reanimateTime = null;
        m_ragdollActive = false;
        RestoreNavMesh();

        base.Complete();
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Another character starts reanimating this one; it no longer rises by itself.
    /// </summary>
    public void BeginManualReanimate()
    {
        // Ignored before Begin and after a reanimation, so a revived character cannot be
        // reanimated twice.
        if (!IsRunning || m_reanimated)
        {
            return;
        }

        m_manualReanimate = true;
        m_reanimateTime = null;
        TriggerEffect("reanimate_start");
    }

    /// <summary>
    /// a_progress runs from 0 to 1 while the reanimation goes on.
    /// </summary>
    public void ProcessManualReanimate(float a_progress)
    {
        if (!m_manualReanimate)
        {
            return;
        }

        AnimatorProxy animator = Animator;
        if (animator != null && !string.IsNullOrEmpty(m_reanimateVariable))
        {
            // Progress is clamped, so 1.4 is sent as 1 and -0.2 as 0.
            animator.SetFloat(UnityEngine.Animator.StringToHash(m_reanimateVariable), Mathf.Clamp01(a_progress));
        }
    }

    public void CompleteManualReanimate()
    {
        if (!m_manualReanimate)
        {
            return;
        }

        // The flag is cleared first. Reanimate then sets m_reanimated, which makes the next
        // Process end the action.
        m_manualReanimate = false;
        TriggerEffect("reanimate_stop");
        Reanimate();
    }

    /// <summary>
    /// The reanimation was broken off: the character stays dead.
    /// </summary>
    public void CancelManualReanimate()
    {
        if (!m_manualReanimate)
        {
            return;
        }

        m_manualReanimate = false;
        TriggerEffect("reanimate_stop");

        AnimatorProxy animator = Animator;
        if (animator != null && !string.IsNullOrEmpty(m_reanimateVariable))
        {
            // Resets the blend so a later manual attempt starts from 0.
            animator.SetFloat(UnityEngine.Animator.StringToHash(m_reanimateVariable), 0.0f);
        }
    }

    #endregion

    #region Private Functions

    /// <summary>
    /// Decides whether the character rises again by itself, and when.
    /// </summary>
    private void RollReanimate()
    {
        float chance = m_reanimateChance;
        float delay = m_reanimateDelay;

        AIController aiController = ActorController as AIController;
        if (aiController != null)
        {
            Hit lastHitBy = aiController.LastHitBy;
            ICombatEffectContainer container = lastHitBy.Effect != null ? lastHitBy.Effect.Container : null;
            Targetable targetable = ActorTargetable;

            // Each modifier is optional. They run in order, chance then delay, and both get the
            // effect container of the AI's last hit, or null.
            if (aiController.ModifyReanimateChance != null)
            {
                aiController.ModifyReanimateChance(container, targetable, ref chance);
            }
            if (aiController.ModifyReanimateDelay != null)
            {
                aiController.ModifyReanimateDelay(container, targetable, ref delay);
            }
        }

        if (chance > 0.0f && Random.value < chance)
        {
            // A negative delay is clamped to 0, so the character rises on the next Process.
            m_reanimateTime = Time.time + Mathf.Max(0.0f, delay);
        }
    }

    private void Reanimate()
    {
        m_reanimated = true;
        // Clearing this makes IsRagdollActive false at once.
        m_ragdollActive = false;

        // The ragdoll left in the level goes, and the living model shows again
        Controller controller = ActorController;
        Model model = controller != null ? controller.Model : null;
        if (model != null)
        {
            Ragdoll ragdoll = model.GetComponentInChildren<Ragdoll>();
            if (ragdoll != null && ragdoll.SceneParent != null)
            {
                // The ragdoll's scene parent is destroyed, which removes the whole left-behind
                // body with it.
                ObjectUtils.Destroy(ragdoll.SceneParent.gameObject);
            }

            // Passing true also includes renderers on inactive children.
            Renderer[] renderers = model.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < renderers.Length; ++i)
            {
                renderers[i].enabled = true;
            }
        }

        RestoreNavMesh();

        AnimatorProxy animator = Animator;
        if (animator != null && !string.IsNullOrEmpty(m_reanimateAnimation))
        {
            animator.Trigger(m_reanimateAnimation);
        }
        TriggerEffect("reanimate");

        Destroyable destroyable = ActorDestroyable;
        if (destroyable != null)
        {
            // Health comes back last, after the model, agent, animation and effect are restored.
            destroyable.Reanimate(m_reanimateHealth);
        }
    }

    private void RestoreNavMesh()
    {
        // Makes the call harmless when Complete follows Reanimate, since the agent is only
        // re-enabled once.
        if (!m_navMeshDisabled)
        {
            return;
        }

        m_navMeshDisabled = false;
        NavMeshAgent agent = Actor.GetComponent<NavMeshAgent>();
        if (agent != null)
        {
            agent.enabled = true;
        }
    }

    private void TriggerEffect(string a_effect)
    {
        // The effect is skipped when the controller, its effect set or its model is missing.
        Controller controller = ActorController;
        if (controller == null)
        {
            return;
        }

        EffectSet effectSet = controller.EffectSet;
        Model model = controller.Model;
        if (effectSet != null && model != null)
        {
            effectSet.Trigger(a_effect, model);
        }
    }

    #endregion
}
