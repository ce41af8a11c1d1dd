/*
 * Shows the prompt sprite for one input button, matching the active input device class. While
 * enabled it follows device changes and takes a controller or keyboard-and-mouse binding from
 * UIManager. It then invokes OnUpdate so listeners can react to the new sprite.
 */
using InControl;
using UnityEngine;

public class UIControlSprite : MonoBehaviour
{
    [SerializeField]
    InputButton m_inputButton;

    [SerializeField]
    UISprite m_sprite;

    [SerializeField]
    bool m_hideOnKM;

    public delegate void UpdateDelegate();

    public UpdateDelegate OnUpdate;

    void OnEnable()
    {
        Fentera.InputManager.OnInputDeviceClassChanged += OnControlSchemeChanged;
        // Applies the current device class at once, because the event only reports later changes.
        UpdateControlScheme(Fentera.InputManager.ActiveDeviceClass);
    }

    void OnDisable()
    {
        Fentera.InputManager.OnInputDeviceClassChanged -= OnControlSchemeChanged;
    }

    void OnControlSchemeChanged(InputDeviceClass a_deviceClass)
    {
        UpdateControlScheme(a_deviceClass);
    }

    void UpdateControlScheme(InputDeviceClass a_deviceClass)
    {
        if (a_deviceClass == InputDeviceClass.Controller)
            SetController();
        else
            SetKM();

        if (OnUpdate != null)
            OnUpdate();
    }

    void SetController()
    {
        // With no controller binding, the sprite name becomes empty and the enabled state is left
        // as it was.
        string spriteName = string.Empty;
        UIInputBinding.BindingData bindingData = UIManager.Instance.GetControllerBinding(m_inputButton);
        if (bindingData != null)
        {
            m_sprite.enabled = true;
            spriteName = bindingData.SpriteName;
        }

        m_sprite.spriteName = spriteName;
    }

    void SetKM()
    {
        string spriteName = string.Empty;

        // With m_hideOnKM set, the sprite is hidden under keyboard and mouse and its previous
        // sprite name is kept.
        if (m_hideOnKM)
        {
            m_sprite.enabled = false;
        }
        else
        {
            m_sprite.enabled = true;
            UIInputBinding.BindingData bindingData = UIManager.Instance.GetKMBinding(m_inputButton);
            if (bindingData != null)
            {
                spriteName = bindingData.SpriteName;
            }

            m_sprite.spriteName = spriteName;
        }
    }
}
