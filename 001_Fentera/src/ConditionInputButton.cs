using Fentera;
using InControl;
using UnityEngine;

/// <summary>
/// Passes on the player's input: a press of the button within the last BufferTime seconds, its
/// release this frame or while it is held. A passing press or release is handed to the button
/// consumer, so that the action that begins on it uses it up.
/// </summary>
public class ConditionInputButton : Condition
{
    #region Types

    public enum Mode
    {
        Pressed,
        Released,
        Held
    }

    #endregion Types

    #region Inspector Variables

    [SerializeField]
    private InputButton m_button;
    [SerializeField]
    private Mode m_mode;
    [SerializeField]
    private float m_bufferTime = 0.2f;
    [SerializeField]
    private bool m_consumeEvents = true;

    #endregion

    #region Properties

    /// <summary>
    /// Whether a passing press or release is used up by the action that begins on it; exit
    /// conditions turn this off so that actions sharing the button all see it.
    /// </summary>
    public bool ConsumeEvents
    {
        get { return m_consumeEvents; }
        set { m_consumeEvents = value; }
    }

    #endregion

    #region Condition

    public override bool Check()
    {
        Fentera.InputManager input = Fentera.InputManager.Instance;
        if (input == null)
        {
            return false;
        }

        // Only the player's actor reads the input
        Actor actor = BehaviourUtils.GetActor(this);
        if (actor == null || !actor.CanConsumeInput)
        {
            return false;
        }

        PlayerAction playerAction;
        switch (m_mode)
        {
            case Mode.Pressed:
                if (input.GetTimeSinceButtonPressed(m_button) > m_bufferTime)
                {
                    return false;
                }
                if (m_consumeEvents)
                {
                    input.ButtonConsumer.SetObjectToConsumeButtonPress(m_button, ConsumerObject);
                }
                return true;

            case Mode.Released:
                playerAction = input.GetPlayerAction(m_button);
                if (playerAction == null || !playerAction.WasReleased)
                {
                    return false;
                }
                if (m_consumeEvents)
                {
                    input.ButtonConsumer.SetObjectToConsumeButtonRelease(m_button, ConsumerObject);
                }
                return true;

            case Mode.Held:
                playerAction = input.GetPlayerAction(m_button);
                return playerAction != null && playerAction.IsPressed;
        }

        return false;
    }

    #endregion

    #region Private Functions

    /// <summary>
    /// The action that begins on this condition processes the consumer with itself.
    /// </summary>
    private Object ConsumerObject
    {
        get
        {
            Action action = BehaviourUtils.GetAction(this);
            return action != null ? (Object)action : this;
        }
    }

    #endregion
}
