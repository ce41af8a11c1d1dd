using System.Collections;
using UnityEngine;

/// <summary>
/// Slows the game for a moment when an attack or ability lands: Process overrides the game's
/// time scale along the curve for the duration, in real time, then gives the time scale back.
/// </summary>
public class TimeDilation : MonoBehaviour
{
    /// <summary>
    /// Length of the slow-down in real seconds.
    /// </summary>
    [SerializeField]
    private float m_duration = 0.3f;

    /// <summary>
    /// Time scale over the slow-down, evaluated from 0 to 1.
    /// </summary>
    [SerializeField]
    private AnimationCurve m_timeScale = AnimationCurve.EaseInOut(0.0f, 0.1f, 1.0f, 1.0f);

    private Coroutine m_routine = null;

    /// <summary>
    /// True while the slow-down runs.
    /// </summary>
    public bool IsActive
    {
        get { return m_routine != null; }
    }

    /// <summary>
    /// Starts the slow-down, restarting it when it already runs.
    /// </summary>
    public void Process()
    {
        if (Game.Instance == null || !isActiveAndEnabled)
        {
            return;
        }

        if (m_routine != null)
        {
            StopCoroutine(m_routine);
        }

        m_routine = StartCoroutine(Dilate());
    }

    /// <summary>
    /// Stops the slow-down and gives the time scale back.
    /// </summary>
    public void Cancel()
    {
        if (m_routine == null)
        {
            return;
        }

        StopCoroutine(m_routine);
        m_routine = null;

        if (Game.Instance != null)
        {
            Game.Instance.ClearOverrideTimeScale();
        }
    }

    private void OnDisable()
    {
        Cancel();
    }

    private IEnumerator Dilate()
    {
        float start = Game.RealTime;
        while (Game.RealTime - start < m_duration)
        {
            float t = (Game.RealTime - start) / m_duration;
            Game.Instance.OverrideTimeScale = m_timeScale.Evaluate(t);
            yield return null;
        }

        m_routine = null;
        Game.Instance.ClearOverrideTimeScale();
    }
}
