using InControl;
using UnityEngine;

/// <summary>
/// A combat hint prompt: shows the controller button, or the key or mouse button, bound to its
/// input, and may follow a target on screen.
/// </summary>
public class InputHintButton : MonoBehaviour
{
    [SerializeField]
    private InputButton m_inputButton = InputButton.Count;

    [SerializeField]
    private UISprite m_buttonSprite;

    /// <summary>
    /// Shows the key's name on keyboard prompts; may be left empty.
    /// </summary>
    [SerializeField]
    private UILabel m_buttonLabel;

    [SerializeField]
    private bool m_followTarget;

    /// <summary>
    /// When set, the hint is placed over its target rather than at its own position.
    /// </summary>
    public bool FollowTarget
    {
        get { return m_followTarget; }
    }

    /// <summary>
    /// Shows the binding for the device class: the controller binding for a controller, otherwise
    /// the keyboard and mouse binding. Nothing changes while the managers are missing.
    /// </summary>
    public void UpdateDisplay(InputDeviceClass a_deviceClass)
    {
        if (UIManager.Instance == null || Fentera.InputManager.Instance == null)
        {
            return;
        }

        UIInputBinding.BindingData bindingData = a_deviceClass == InputDeviceClass.Controller
            ? UIManager.Instance.GetControllerBinding(m_inputButton)
            : UIManager.Instance.GetKMBinding(m_inputButton);

        if (bindingData == null)
        {
            return;
        }

        if (m_buttonSprite != null)
        {
            m_buttonSprite.spriteName = bindingData.SpriteName;
        }

        if (m_buttonLabel != null)
        {
            m_buttonLabel.text = a_deviceClass == InputDeviceClass.Controller ? string.Empty : bindingData.ButtonString;
        }
    }
}
