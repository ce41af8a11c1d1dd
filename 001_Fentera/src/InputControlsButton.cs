/*
 * Shows the KM binding for one input button when enabled, or when UpdateDisplay is called. It sets
 * the sprite from the binding and shows the button text only when the sprite is the key sprite.
 */
using UnityEngine;
using Fentera;

/// <summary>
/// Controls display of controls
/// </summary>
public class InputControlsButton : MonoBehaviour
{
    public InputButton Button { get { return m_inputButton; } }

    [SerializeField]
    private UISprite m_KMButtonSprite;
    [SerializeField]
    private UILabel m_KMButtonText;

    [SerializeField]
    private InputButton m_inputButton = InputButton.Stun;


    private void OnEnable()
    {
        UpdateDisplay();
    }

    public void UpdateDisplay()
    {
        // Returns without change when either manager does not exist yet, for example when this is
        // enabled before them.
        if (UIManager.Instance == null || InputManager.Instance == null)
        {
            return;
        }

        UIInputBinding.BindingData kmBind = UIManager.Instance.GetKMBinding(m_inputButton);
        if (kmBind != null)
        {
            m_KMButtonSprite.spriteName = kmBind.SpriteName;
            m_KMButtonText.text = kmBind.SpriteName == UIManager.KeySpriteName ? kmBind.ButtonString : string.Empty;
        }
    }
}
