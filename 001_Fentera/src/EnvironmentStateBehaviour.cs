using Fentera.EnvironmentalStates;
using UnityEngine;

/// <summary>
/// Allow an environment state to be applied via an object.
/// </summary>
public class EnvironmentStateBehaviour : MonoBehaviour
{
    [SerializeField]
    private EnvironmentState m_state;

    //PROPERTIES

    public EnvironmentState State
    {
        get { return m_state; }
        set { m_state = value; }
    }

    //MONOBEHAVIOR METHODS

    /// <summary>
    /// Apply a new state.
    /// </summary>
    private void OnEnable()
    {
        // Runs on every enable, not just the first, and needs a state manager to exist by then.
        EnvironmentStateManager.Instance.ChangeState(m_state);
    }
}
