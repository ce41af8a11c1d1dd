/*
 * Spawns a particle effect while the object is hovered and stops it when the hover ends or the
 * component is disabled. OnEnable turns emission on. A hover then instantiates the effect, and if
 * a widget is set, a coroutine waits for that widget's draw call and then places the particle
 * render queues relative to it by the offset. A click can turn emission off until the next enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns an effect while the object is hovered
/// </summary>
public class HoverEffectToggle : MonoBehaviour
{
    [SerializeField]
    private EffectController m_effect = null;
    [SerializeField]
    private UIWidget m_drawRelativeWidget = null;
    [SerializeField]
    private int m_offset = 0;
    [SerializeField]
    private bool m_disableOnClick = false;

    private EffectController m_effectInstance = null;
    private bool m_emit = false;

    private void OnHover(bool a_isOver)
    {
        if (m_emit && a_isOver && m_effectInstance == null)
        {
            m_effectInstance = ObjectUtils.Instantiate(m_effect, transform, true);
            // Once unparented, the effect no longer follows later moves or scaling of this object.
            m_effectInstance.transform.parent = null;
            if (m_drawRelativeWidget != null)
            {
                StartCoroutine(SetDrawOrder());
            }
        }
        else if (m_effectInstance != null)
        {
            EffectUtils.Stop(m_effectInstance);
        }
    }

    private void OnClick()
    {
        if (m_emit && m_disableOnClick)
        {
            m_emit = false;
        }
    }

    // Wait for the widget's draw call, then draw the particles relative to it
    private IEnumerator SetDrawOrder()
    {
        // The widget's draw call can stay null until the UI has drawn it, so this polls once per
        // frame.
        while (m_drawRelativeWidget.drawCall == null)
        {
            yield return null;
        }

        // The effect may have been destroyed while the coroutine waited. Unity's bool check on the
        // object covers that case.
        if (m_effectInstance)
        {
            IEnumerable<ParticleSystemRenderer> renderers =
                ObjectUtils.GetChildrenRecursive<ParticleSystemRenderer>(m_effectInstance.transform);
            foreach (ParticleSystemRenderer particleRenderer in renderers)
            {
                if (particleRenderer.material != null)
                {
                    // For example, a draw call queue of 3000 with an offset of 2 gives 3002, so
                    // the particles draw just after the widget.
                    particleRenderer.material.renderQueue = m_drawRelativeWidget.drawCall.renderQueue + m_offset;
                }
            }
        }
    }

    private void OnEnable()
    {
        m_emit = true;
    }

    private void OnDisable()
    {
        if (m_effectInstance != null)
        {
            EffectUtils.Stop(m_effectInstance);
        }
    }
}
