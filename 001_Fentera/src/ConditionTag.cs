/*
 * Condition that passes while the owning action's controller returns a non-null time for m_tag.
 */
using Fentera;
using UnityEngine;

public class ConditionTag : Condition
{
    [SerializeField] private string m_tag;
    private Controller m_controller;

    protected override void Start()
    {
        base.Start();

        // Owner must be an Action; otherwise the as-cast gives null and this line throws.
        m_controller = (Owner as Action).ActorController;
    }

    public override bool Check()
    {
        if (ReferenceEquals(m_controller, null))
        {
            return false;
        }

        return m_controller.GetTagTime(m_tag) != null;
    }
}
