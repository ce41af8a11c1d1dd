/*
 * Animates one float shader property on this object's renderer by writing it through a
 * MaterialPropertyBlock, so the renderer's material assets are never edited. LerpToValue either
 * sets the value at once or starts ProcessLerpToValue, which waits out a delay and then walks the
 * value along m_lerpCurve. Only one tween runs at a time: each call stops the running coroutine
 * and replaces the stored callback. The component enables itself while a tween runs and disables
 * itself when the tween ends.
 */
using UnityEngine;
using System;
using System.Collections;

[RequireComponent(typeof(Renderer))]
public class ShaderPropertyTween : MonoBehaviour
{
    [SerializeField]
    private string m_shaderProperty;
    [SerializeField]
    private AnimationCurve m_lerpCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    [SerializeField]
    private float m_defaultValue;

    private MaterialPropertyBlock m_block;
    private Renderer m_renderer;

    private float m_startValue;
    private float m_currentValue;

    private Action m_callback;

    public float Value
    {
        get
        {
            return m_currentValue;
        }

        // Every assignment pushes the value straight to the renderer, so reads and the rendered
        // state stay in step.
        set
        {
            m_currentValue = value;
            m_block.SetFloat(m_shaderProperty, m_currentValue);
            m_renderer.SetPropertyBlock(m_block);
        }
    }
    private void Awake()
    {
        m_renderer = GetComponent<Renderer>();
        m_block = new MaterialPropertyBlock();
        // The block and renderer must exist before the first assignment, because the Value setter
        // uses both.
        this.Value = m_defaultValue;
    }

    public void LerpToValue( float a_value, float a_time, float a_delay, Action a_callback = null )
    {
        enabled = true;
        m_callback = a_callback;

        // Zero total time skips the coroutine: the value is applied and the callback runs in the
        // same call.
        if ( a_time + a_delay == 0.0f )
        {
            StopAllCoroutines();
            Value = a_value;
            enabled = false;
            if ( m_callback != null )
            {
                m_callback();
            }
        }
        else
        {
            StopAllCoroutines();
            StartCoroutine( ProcessLerpToValue( a_value, a_time, a_delay ) );
        }
    }

    IEnumerator ProcessLerpToValue( float a_value, float a_time, float a_delay )
    {
        // The tween starts from the current value, so a tween that interrupts another continues
        // from where the first one stopped.
        m_startValue = Value;

        float elapsedTime = 0.0f;

        while ( elapsedTime < a_delay )
        {
            elapsedTime += Time.deltaTime;
            yield return null;
        }
            
        elapsedTime = 0.0f;
        while ( elapsedTime < a_time )
        {
            elapsedTime += Time.deltaTime;
            // Example: start 0, target 1, a_time 2, elapsed 1 with the linear curve gives Lerp(0,
            // 1, 0.5) = 0.5. The result is then clamped to the range 0 to 1.
            float time = m_lerpCurve.Evaluate( elapsedTime / a_time );
            float value = Mathf.Lerp( m_startValue, a_value, time );
            Value = Mathf.Clamp01( value );
            yield return null;
        }

        if ( m_callback != null )
        {
            m_callback();
        }

        enabled = false;
    }

    [ContextMenu("Test Show")]
    private void TestShow()
    {
        LerpToValue( 1.0f, 2f, 0.0f );
    }

    [ContextMenu("Test Hide")]
    private void TestHide()
    {
        LerpToValue( 0.0f, 2f, 0.0f );
    }
}
