/*
 * Shows one showcased item in a panel. Set replaces any previous layout with a fresh instance of
 * the theme's layout prefab under m_layoutPivot, fills it, applies the theme colours and plays the
 * show transition. Passing null hides the panel instead.
 */
using UnityEngine;
using Fentera;

public class UIShowcasePanel : MonoBehaviour
{
    [SerializeField]
    Transition m_transition = null;
    [SerializeField]
    Transform m_layoutPivot = null;
    [SerializeField]
    UITexture m_overlayTexture = null;
    [SerializeField]
    UISprite m_backgroundSprite = null;

    UIShowcasePanelLayout m_layout = null;

    public void Set( IShowcaseable a_showcaseable, ShowcaseTheme a_defaultTheme )
    {
        if ( m_layout != null )
        {
            Destroy( m_layout.gameObject );
        }

        if ( a_showcaseable != null )
        {
            ShowcaseTheme showcaseTheme = a_showcaseable.ShowcaseTheme;
            // The item's own theme prefab takes priority. a_defaultTheme's prefab is used when the
            // item has no theme or its theme has no prefab, so a_defaultTheme must not be null
            // here.
            UIShowcasePanelLayout prefab = a_defaultTheme.LayoutPrefab;

            if ( showcaseTheme != null && showcaseTheme.LayoutPrefab )
            {
                prefab = a_showcaseable.ShowcaseTheme.LayoutPrefab;
            }

            m_layout = ObjectUtils.Instantiate( prefab, m_layoutPivot, true );
            m_layout.Set( a_showcaseable, a_defaultTheme );
            ApplyTheme( showcaseTheme, a_defaultTheme );
            // The show transition starts after the layout is filled, so the panel appears with its
            // content already in place.
            m_transition.SetAutoShow();
        }
        else
        {
            m_transition.SetAutoHide( true );
        }
    }

    void ApplyTheme( ShowcaseTheme a_theme, ShowcaseTheme a_defaultTheme )
    {
        // Colours come from the item's theme only when that theme opts in with UseColour;
        // otherwise the fallback theme's colours are used.
        if ( a_theme != null && a_theme.UseColour )
        {
            m_overlayTexture.color = a_theme.OverlayColour;
            m_backgroundSprite.color = a_theme.BackgroundColour;
        }
        else
        {
            m_overlayTexture.color = a_defaultTheme.OverlayColour;
            m_backgroundSprite.color = a_defaultTheme.BackgroundColour;
        }
    }
}
