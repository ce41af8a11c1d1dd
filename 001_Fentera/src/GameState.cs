using UnityEngine;

/// <summary>
/// Base of the game states. The states sit on the Game object or its children; Game enters one at
/// a time through SetActiveGameState, calling OnExit on the old state before OnEnter on the new.
/// </summary>
public abstract class GameState : MonoBehaviour
{
    /// <summary>
    /// Called by Game when this state becomes the active one.
    /// </summary>
    protected virtual void OnEnter()
    {
    }

    /// <summary>
    /// Called by Game when another state replaces this one.
    /// </summary>
    protected virtual void OnExit()
    {
    }

    internal void Enter()
    {
        OnEnter();
    }

    internal void Exit()
    {
        OnExit();
    }
}
