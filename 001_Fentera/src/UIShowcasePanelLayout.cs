/*
 * Fills a showcase layout with the item's title and description, takes its heading texture and
 * colour from the item's theme or the fallback, and restarts all its child tweens so the layout
 * animates in.
 */
using UnityEngine;
using Fentera;

public class UIShowcasePanelLayout : MonoBehaviour
{
    [SerializeField]
    UILabel m_heading = null;
    [SerializeField]
    UILabel m_body = null;
    [SerializeField]
    UITexture m_headingTexture = null;

    public void Set( IShowcaseable a_showcaseable, ShowcaseTheme a_defaultTheme )
    {
        UIUtils.SetLabelText( m_heading, a_showcaseable.ShowcaseTitle, a_showcaseable.ShowcaseTitleStringLibrary );
        UIUtils.SetLabelText( m_body, a_showcaseable.ShowcaseDescription, a_showcaseable.ShowcaseDescriptionStringLibrary );

        ApplyTheme( a_showcaseable.ShowcaseTheme, a_defaultTheme );

        UITweener[] tweens = GetComponentsInChildren<UITweener>();
        foreach ( UITweener tween in tweens )
        {
            TweenAlpha alphaTween = tween as TweenAlpha;
            if ( alphaTween != null )
            {
                // Each alpha tween's end value is set to the widget's alpha as authored, so the
                // fade ends at the designed opacity.
                alphaTween.to = alphaTween.GetComponent<UIRect>().alpha;
            }

            // Playing forward and then resetting to the beginning restarts the tween from its
            // start.
            tween.PlayForward();
            tween.ResetToBeginning();
        }
    }

    void ApplyTheme( ShowcaseTheme a_theme, ShowcaseTheme a_defaultTheme )
    {
        // Texture and colour are chosen separately, so a theme can supply its own texture while
        // still using the fallback colour.
        if ( a_theme != null && a_theme.HeadingTexture != null )
        {
            m_headingTexture.mainTexture = a_theme.HeadingTexture;
        }
        else
        {
            m_headingTexture.mainTexture = a_defaultTheme.HeadingTexture;
        }

        if ( a_theme != null && a_theme.UseColour )
        {
            m_headingTexture.color = a_theme.HeadingSpriteColour;
        }
        else
        {
            m_headingTexture.color = a_defaultTheme.HeadingSpriteColour;
        }
    }

    [ContextMenu( "Reset Anims" )]
    void ResetAnims()
    {
        UITweener[] tweens = GetComponentsInChildren<UITweener>();
        foreach ( UITweener tween in tweens )
        {
            tween.PlayForward();
            tween.ResetToBeginning();
        }
    }
}
