/*
 * Implements the menu tween contract for a material colour. Show and Hide start a GoTween that
 * animates the Colour property by name, and both return the total seconds until it finishes so the
 * caller can wait. The Snap methods destroy any running tween before writing the end colour, so a
 * late tween cannot overwrite it. Show and Hide share one delay field.
 */
using UnityEngine;

/// <summary>
/// Tweens a colour property of a renderer's material between its show and hide colours.
/// </summary>
public class MaterialColourTween : IMenuTween
{
    [SerializeField]
    private Renderer m_renderer;

    [SerializeField]
    private string m_propertyName = "_Color";

    [SerializeField]
    private Color m_showColour = Color.white;

    [SerializeField]
    private Color m_hideColour = Color.clear;

    [SerializeField]
    private float m_initialDelay;

    [SerializeField]
    private float m_tweenTime = 0.3f;

    private GoTween m_currentTween;

    /// <summary>
    /// The colour written to the material each frame while tweening.
    /// </summary>
    public Color Colour
    {
        // Reads and writes m_propertyName on the material on every access. The tween animates this
        // property through the name "Colour", so renaming the property breaks the tweens.
        get { return Material.GetColor(m_propertyName); }
        set { Material.SetColor(m_propertyName, value); }
    }

    public override float ShowDelay
    {
        get { return m_initialDelay; }
        set { m_initialDelay = value; }
    }

    public override float HideDelay
    {
        get { return m_initialDelay; }
        set { m_initialDelay = value; }
    }

    private Material Material
    {
        get
        {
            if (m_renderer == null)
            {
                m_renderer = GetComponent<Renderer>();
            }
            // Renderer.material gives this renderer its own material instance, so the colour
            // change affects only this renderer.
            return m_renderer.material;
        }
    }

    public override float Show(float a_delay)
    {
        float delay = a_delay + m_initialDelay;
        StartTween(m_showColour, delay);
        // Example: a_delay 0.2, m_initialDelay 0.1 and a tween time of 0.3 return 0.6 seconds.
        return m_tweenTime + delay;
    }

    public override float Hide()
    {
        StartTween(m_hideColour, m_initialDelay);
        return m_tweenTime + m_initialDelay;
    }

    public override void SnapShow()
    {
        DestroyTween();
        Colour = m_showColour;
    }

    public override void SnapHide()
    {
        DestroyTween();
        Colour = m_hideColour;
    }

    public override GoTween currentTween
    {
        get { return m_currentTween; }
    }

    private void StartTween(Color a_colour, float a_delay)
    {
        // Destroying the previous tween first stops a Show and a Hide from both writing the colour
        // at once.
        DestroyTween();

        m_currentTween = Go.to(this, m_tweenTime, new GoTweenConfig()
            .colorProp("Colour", a_colour)
            .setDelay(a_delay));
    }

    private void DestroyTween()
    {
        if (m_currentTween != null)
        {
            m_currentTween.destroy();
            m_currentTween = null;
        }
    }
}
