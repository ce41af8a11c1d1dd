/*
 * Condition that tests the context actor's active hit stimulus against category, hit id, blocked
 * state and block-breaker flag; every enabled test must pass.
 */
using UnityEngine;

public class ConditionStimulusHit : Condition
{
    [SerializeField] private BehaviourUtils.Context m_context;
    [SerializeField] private string m_hitId;
    [SerializeField] private bool m_blocked;
    [SerializeField] private bool m_onlyBlockBreaker;
    [SerializeField] private bool m_ignoreCategories;
    /// <summary>
    /// Hidden from the default inspector and set through Categories; defaults to all categories.
    /// </summary>
    [SerializeField, HideInInspector] private CombatCategory m_categories = CombatCategory.All;

    public override Stimulus.Mode StimulusMode
    {
        get { return Stimulus.Mode.Exclusive; }
    }

    public CombatCategory Categories
    {
        get { return m_categories; }
        set { m_categories = value; }
    }

    public override bool Check()
    {
        Actor l_agent = this.GetContextActor(m_context);
        if (ReferenceEquals(l_agent, null))
        {
            return false;
        }

        StimulusHit l_stimulus = l_agent.ActiveStimulus as StimulusHit;
        if (l_stimulus == null)
        {
            return false;
        }

        if (!m_ignoreCategories)
        {
            // Passes if the hit's container shares any flag with the mask; a mask of zero rejects
            // every hit.
            if ((l_stimulus.Effect.Container.Category & m_categories) == 0)
            {
                return false;
            }
        }

        // An empty id skips this test; string.Compare uses the current culture, unlike ==.
        if (!string.IsNullOrEmpty(m_hitId))
        {
            if (string.Compare(m_hitId, l_stimulus.Id) != 0)
            {
                return false;
            }
        }

        // Must match exactly, so a condition for unblocked hits rejects blocked ones and the
        // reverse.
        if (m_blocked != l_stimulus.Blocked)
        {
            return false;
        }

        // When unset, block-breaker status is ignored.
        if (m_onlyBlockBreaker)
        {
            if (!l_stimulus.BlockBreaker)
            {
                return false;
            }
        }

        return true;
    }
}
