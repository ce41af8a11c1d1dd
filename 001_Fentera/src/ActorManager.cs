using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the actor of each target in the fight: the targets the combat manager knows that carry an
/// actor, looked up by their Targetable. The table is brought up to date once a frame.
/// </summary>
public class ActorManager : MonoBehaviour
{
    #region Member Variables

    private Dictionary<Targetable, Actor> m_targetsByTargetable = new Dictionary<Targetable, Actor>();
    private int m_updateFrame = -1;

    #endregion

    #region Properties

    public static ActorManager Instance { get; private set; }

    /// <summary>
    /// The actor of each target of the fight.
    /// </summary>
    public Dictionary<Targetable, Actor> TargetsByTargetable
    {
        get
        {
            Refresh();
            return m_targetsByTargetable;
        }
    }

    #endregion

    #region Unity Functions

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void Update()
    {
        Refresh();
    }

    #endregion

    #region Private Functions

    private void Refresh()
    {
        if (m_updateFrame == Time.frameCount)
        {
            return;
        }
        m_updateFrame = Time.frameCount;

        m_targetsByTargetable.Clear();

        CombatManager combatManager = CombatManager.Instance;
        if (combatManager == null)
        {
            return;
        }

        List<Targetable> targets = combatManager.Targets;
        for (int i = 0; i < targets.Count; ++i)
        {
            Targetable target = targets[i];
            if (target == null)
            {
                continue;
            }

            Actor actor = target.GetComponent<Actor>();
            if (actor != null)
            {
                m_targetsByTargetable[target] = actor;
            }
        }
    }

    #endregion
}
