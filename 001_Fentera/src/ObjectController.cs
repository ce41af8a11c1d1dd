using UnityEngine;

/// <summary>
/// Controller of a combat object (turret, nest, queen) that runs its own cycle of states instead
/// of actions. A hit from an enemy while alive resets the object's cycle; each state plays its
/// "_start" and "_stop" effects.
/// </summary>
public class ObjectController : Controller
{
    #region Member Variables

    protected Targetable m_targetable;

    #endregion

    #region Unity Functions

    protected override void Awake()
    {
        base.Awake();

        m_targetable = GetComponent<Targetable>();
    }

    #endregion

    #region Controller

    public override void HitBy(Hit a_hit, Vector3 a_direction)
    {
        base.HitBy(a_hit, a_direction);

        Destroyable destroyable = GetComponent<Destroyable>();
        if (destroyable != null && destroyable.IsDead)
        {
            return;
        }

        Targetable source = a_hit.Source;
        if (source == null || m_targetable == null || m_targetable.IsEnemy(source))
        {
            OnObjectReset();
        }
    }

    #endregion

    #region Virtual Functions

    /// <summary>
    /// The object was hit: it starts its cycle again.
    /// </summary>
    protected virtual void OnObjectReset()
    {
    }

    #endregion

    #region Protected Functions

    protected void TriggerStateStart(string a_state)
    {
        TriggerStateEffect(a_state + "_start");
    }

    protected void TriggerStateStop(string a_state)
    {
        TriggerStateEffect(a_state + "_stop");
    }

    /// <summary>
    /// The actions of the object (if it has any) look at the new state at the end of the frame.
    /// </summary>
    protected void OnObjectStateChange()
    {
        Actor actor = GetComponent<Actor>();
        if (actor != null)
        {
            actor.ForceEvaluate = true;
        }
    }

    #endregion

    #region Private Functions

    private void TriggerStateEffect(string a_event)
    {
        EffectSet effectSet = EffectSet;
        Model model = Model;
        if (effectSet != null && model != null)
        {
            effectSet.Trigger(a_event, model);
        }
    }

    #endregion
}
