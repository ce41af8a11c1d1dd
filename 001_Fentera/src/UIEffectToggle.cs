/*
 * Spawns or stops a particle effect according to an on/off flag and keeps its particle materials
 * drawn relative to a UI widget. The flag is applied whenever the component is enabled, and
 * disabling stops the effect. Each frame, the effect's render queue is set to the widget's
 * draw-call queue plus m_offset.
 */
using UnityEngine;

public class UIEffectToggle : MonoBehaviour
{
    [SerializeField]
    EffectController m_effect;

    [SerializeField]
    Transform m_parent;

    [SerializeField]
    UIWidget m_drawRelativeWidget;

    [SerializeField]
    int m_offset;

    EffectController m_effectInstance;

    bool m_isOn;
    int m_drawOffset;

    void OnEnable()
    {
        ProcessEffect();
    }

    void OnDisable()
    {
        KillEffect();
    }

    public void ToggleEffect(bool a_show)
    {
        m_isOn = a_show;

        // While inactive, turning the effect on is only stored and waits for OnEnable; turning it
        // off stops any live effect at once.
        if (isActiveAndEnabled)
            ProcessEffect();
        else if(!a_show)
            KillEffect();
    }

    void KillEffect()
    {
        if ( m_effectInstance != null )
        {
            EffectUtils.Stop(m_effectInstance);
            m_effectInstance = null;
            // Resetting the cached queue makes the next instance get its materials' render queue
            // written again.
            m_drawOffset = -1;

            StopAllCoroutines();
        }
    }

    void ProcessEffect()
    {
        if (m_isOn)
        {
            if (m_effectInstance == null && m_effect != null)
            {
                var parent = m_parent;

                if (parent == null)
                {
                    parent = transform;
                }

                m_effectInstance = ObjectUtils.Instantiate<EffectController>(m_effect, parent);
            }
        }
        else
        {
            KillEffect();
        }
    }

    void SetDrawOrder()
    {
        var drawOffset = m_drawRelativeWidget.drawCall.renderQueue + m_offset;
        // Materials are rewritten only when the computed queue changes; for example, a widget
        // queue of 3000 with m_offset 2 gives 3002.
        if ( m_effectInstance != null && drawOffset != m_drawOffset )
        {
            var particleSystems = m_effectInstance.transform.GetChildrenRecursive<ParticleSystemRenderer>();

            foreach (var particleSystem in particleSystems)
            {
                if (particleSystem.material != null)
                {
                    particleSystem.material.renderQueue = drawOffset;
                }
            }

            m_drawOffset = drawOffset;
        }
    }

    void Update()
    {
        if ( m_effectInstance != null && m_drawRelativeWidget != null && m_drawRelativeWidget.drawCall != null )
        {
            SetDrawOrder();
        }
    }
}
