/*
 * Nav bar button that shows the controller glyph for its input button, updating the sprite when
 * enabled and on each Refresh.
 */
using Fentera;
using UnityEngine;

public class NavBarControllerButton : NavBarButton
{
    [SerializeField]
    private UISprite m_buttonSprite;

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
    /// Leaves the sprite unchanged if either manager is missing or no controller binding exists.
    /// </summary>
    private void UpdateSprite()
    {
        if (m_buttonSprite != null)
        {
            if (UIManager.Instance != null && InputManager.Instance != null)
            {
                UIInputBinding.BindingData bindingData = UIManager.Instance.GetControllerBinding(CurrentInputButton);
                if (bindingData != null)
                {
                    m_buttonSprite.spriteName = bindingData.SpriteName;
                }
            }
        }
    }
}
