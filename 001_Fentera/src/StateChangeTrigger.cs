/*
 * Runs a configured EventDelegate when the game enters any watched state, matching states by
 * object name. It subscribes to Game in Start and unsubscribes in OnDestroy while Game still
 * exists.
 */
using UnityEngine;

// trigger actions on changing gameplay states
// Added ability to add multiple Game States to test against
public class StateChangeTrigger : MonoBehaviour
{
    [SerializeField]
    private EventDelegate triggerAction;

    [SerializeField]
    public GameState[] m_watchStates;

    private void Start()
    {
        Game.Instance.OnGameStateEntered += OnGameStateEntered;
    }

    private void OnDestroy()
    {
        if (Game.Instance != null)
        {
            Game.Instance.OnGameStateEntered -= OnGameStateEntered;
        }
    }

    public void OnGameStateEntered(GameState a_gameState)
    {
        // Stripping "(Clone)" lets an instance named "GameState_Map(Clone)" match a watched state
        // named "GameState_Map".
        string state = a_gameState.name.Replace("(Clone)", string.Empty);
        foreach (GameState gameState in m_watchStates)
        {
            if (gameState.name.Equals(state))
            {
                triggerAction.Execute();
                // Stops at the first match, so the action runs at most once per state entry.
                break;
            }
        }
    }
}
