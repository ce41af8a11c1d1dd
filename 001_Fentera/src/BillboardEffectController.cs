using Fentera.Cameras;
using UnityEngine;

/// <summary>
/// A sprite effect that faces the camera. It fades in when it starts and fades out once it stops
/// emitting, and is done when it has faded out.
/// </summary>
public class BillboardEffectController : EffectController
{
    [SerializeField]
    private Renderer m_renderer = null;
    [SerializeField]
    private string m_colourProperty = "_TintColor";
    [SerializeField]
    private float m_fadeInDuration = 0.1f;
    [SerializeField]
    private float m_fadeOutDuration = 0.25f;

    private bool m_emit = true;
    private float m_alpha;
    private Color m_colour = Color.white;

    /// <summary>
    /// Turning emission off fades the sprite out.
    /// </summary>
    public bool emit
    {
        get { return m_emit; }
        set { m_emit = value; }
    }

    public override bool IsDone
    {
        get { return !m_emit && m_alpha <= 0.0f && base.IsDone; }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        if (m_renderer == null)
        {
            m_renderer = GetComponentInChildren<Renderer>();
        }
        if (m_renderer != null && m_renderer.material != null && m_renderer.material.HasProperty(m_colourProperty))
        {
            m_colour = m_renderer.material.GetColor(m_colourProperty);
        }

        m_emit = true;
        m_alpha = m_fadeInDuration > 0.0f ? 0.0f : 1.0f;
        ApplyAlpha();
    }

    private void Update()
    {
        float target = m_emit ? 1.0f : 0.0f;
        float duration = m_emit ? m_fadeInDuration : m_fadeOutDuration;
        m_alpha = duration > 0.0f ? Mathf.MoveTowards(m_alpha, target, Time.deltaTime / duration) : target;
        ApplyAlpha();
    }

    private void LateUpdate()
    {
        if (PlayerCamera.Instance)
        {
            // Faces the way the camera looks, as Billboard does, so sprites stay parallel.
            transform.rotation = Quaternion.LookRotation(-PlayerCamera.Instance.transform.forward);
        }
    }

    private void ApplyAlpha()
    {
        if (m_renderer == null || m_renderer.material == null)
        {
            return;
        }

        Color colour = m_colour;
        colour.a *= m_alpha;
        m_renderer.material.SetColor(m_colourProperty, colour);
        m_renderer.enabled = m_alpha > 0.0f;
    }

    public override EffectChannel Channel()
    {
        return EffectChannel.Visual;
    }
}
