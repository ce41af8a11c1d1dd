using System.Collections;
using UnityEngine;

/// <summary>
/// The screen-space wormhole fade of the 3D UI: a material fade value driven in two steps, first
/// to the mid fade, then to the end fade.
/// </summary>
public class Wormhole : MonoBehaviour
{
    [SerializeField]
    private Renderer m_renderer = null;

    [SerializeField]
    private string m_fadeProperty = "_Fade";

    [SerializeField]
    private float m_midFade = 0.5f;

    [SerializeField]
    private float m_endFade = 1.0f;

    /// <summary>
    /// Seconds for each step, in real time so the fade runs while the game is paused.
    /// </summary>
    [SerializeField]
    private float m_midFadeTime = 0.5f;

    [SerializeField]
    private float m_endFadeTime = 0.5f;

    private float m_fade = 0.0f;

    public IEnumerator StartTransitionToMidFade()
    {
        yield return StartCoroutine(FadeTo(m_midFade, m_midFadeTime));
    }

    public IEnumerator StartTransitionToEndFade()
    {
        yield return StartCoroutine(FadeTo(m_endFade, m_endFadeTime));
    }

    private IEnumerator FadeTo(float a_fade, float a_time)
    {
        float from = m_fade;
        float start = Game.RealTime;
        while (Game.RealTime - start < a_time)
        {
            SetFade(Mathf.Lerp(from, a_fade, (Game.RealTime - start) / a_time));
            yield return null;
        }

        SetFade(a_fade);
    }

    private void SetFade(float a_fade)
    {
        m_fade = a_fade;

        if (m_renderer == null)
        {
            m_renderer = GetComponent<Renderer>();
        }

        if (m_renderer != null)
        {
            m_renderer.material.SetFloat(m_fadeProperty, m_fade);
        }
    }
}
