using System;
using UnityEngine;

/// <summary>
/// A named time that AI wait for, which depends on the summed power of the AI of a team: the curve
/// maps the power to the time.
/// </summary>
[Serializable]
public class AITimer
{
    public string id;

    [SerializeField]
    private AnimationCurve m_timeByPower = AnimationCurve.Linear(0.0f, 1.0f, 1.0f, 1.0f);

    public float GetTime(float a_aiPower)
    {
        return m_timeByPower != null ? Mathf.Max(0.0f, m_timeByPower.Evaluate(a_aiPower)) : 0.0f;
    }
}
