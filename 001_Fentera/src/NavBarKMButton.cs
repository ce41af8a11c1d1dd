/*
 * Nav bar button that shows either a mouse prompt or a keyboard prompt for its input. A serialized
 * priority chooses which device is tried first, and the other device is the fallback. Both prompts
 * are cleared first, then at most one is shown, both on enable and on each Refresh.
 */
using InControl;
using UnityEngine;

public class NavBarKMButton : NavBarButton
{
    /// <summary>
    /// Which device's binding is tried first; the other is used only when the first has none.
    /// </summary>
    public enum Priority
    {
        Mouse,
        Keyboard
    }

    [SerializeField]
    private UISprite m_mouseSprite;

    [SerializeField]
    private UISprite m_mouseBackingSprite;

    [SerializeField]
    private UISprite m_keyboardSprite;

    [SerializeField]
    private UILabel m_keyboardLabel;

    [SerializeField]
    private UISprite m_keyboardBackingSprite;

    [SerializeField]
    private NavBarKMButton.Priority m_priority;

    protected override void OnEnable()
    {
        base.OnEnable();

        UpdateSprite();
    }

    protected override void OnRefresh()
    {
        base.OnRefresh();

        UpdateSprite();
    }

    /// <summary>
    /// Hiding both prompts up front means the button shows none at all when key-and-mouse input is
    /// not allowed, a manager is missing or the action is unknown. Example: with Mouse priority, no
    /// mouse binding and a bound key, the keyboard sprite, label and backing appear while the mouse
    /// parts stay hidden.
    /// </summary>
    private void UpdateSprite()
    {
        SetMouse(null);
        SetKeyboard(null);

        if (AllowKMInput && UIManager.Instance != null && Fentera.InputManager.Instance != null)
        {
            PlayerAction playerAction = UIManager.GetPlayerAction(CurrentInputButton);
            if (playerAction != null)
            {
                if (m_priority == Priority.Mouse)
                {
                    UIInputBinding.BindingData mouseBinding = UIManager.Instance.GetMouseBinding(playerAction);
                    if (mouseBinding != null)
                    {
                        SetMouse(mouseBinding);
                    }
                    else
                    {
                        // If the action has no key binding either, this passes null and the
                        // keyboard parts stay hidden.
                        SetKeyboard(UIManager.Instance.GetKeyBinding(playerAction));
                    }
                }
                else if (m_priority == Priority.Keyboard)
                {
                    UIInputBinding.BindingData keyBinding = UIManager.Instance.GetKeyBinding(playerAction);
                    if (keyBinding != null)
                    {
                        SetKeyboard(keyBinding);
                    }
                    else
                    {
                        SetMouse(UIManager.Instance.GetMouseBinding(playerAction));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Null hides the mouse sprite and its backing, while a binding sets the sprite name and shows
    /// both. Unassigned references are skipped.
    /// </summary>
    private void SetMouse(UIInputBinding.BindingData a_binding)
    {
        if (a_binding != null)
        {
            if (m_mouseSprite != null)
            {
                m_mouseSprite.spriteName = a_binding.SpriteName;
                m_mouseSprite.enabled = true;
            }

            if (m_mouseBackingSprite != null)
            {
                m_mouseBackingSprite.enabled = true;
            }
        }
        else
        {
            if (m_mouseSprite != null)
            {
                m_mouseSprite.enabled = false;
            }

            if (m_mouseBackingSprite != null)
            {
                m_mouseBackingSprite.enabled = false;
            }
        }
    }

    /// <summary>
    /// Same pattern as SetMouse, and it also writes the binding's button string to the label.
    /// </summary>
    private void SetKeyboard(UIInputBinding.BindingData a_binding)
    {
        if (a_binding != null)
        {
            if (m_keyboardSprite != null)
            {
                m_keyboardSprite.spriteName = a_binding.SpriteName;
                m_keyboardSprite.enabled = true;
            }

            if (m_keyboardLabel != null)
            {
                m_keyboardLabel.text = a_binding.ButtonString;
                m_keyboardLabel.enabled = true;
            }

            if (m_keyboardBackingSprite != null)
            {
                m_keyboardBackingSprite.enabled = true;
            }
        }
        else
        {
            if (m_keyboardSprite != null)
            {
                m_keyboardSprite.enabled = false;
            }

            if (m_keyboardLabel != null)
            {
                m_keyboardLabel.enabled = false;
            }

            if (m_keyboardBackingSprite != null)
            {
                m_keyboardBackingSprite.enabled = false;
            }
        }
    }
}
