using System;
using UnityEngine;

/// <summary>
/// How long a target gets between two attacks of one kind: a random time between the minimum and
/// the maximum.
/// </summary>
[Serializable]
public class AIAttackTiming
{
    [SerializeField]
    private float m_minInterval = 2.0f;
    [SerializeField]
    private float m_maxInterval = 4.0f;

    public float GetInterval()
    {
        return UnityEngine.Random.Range(m_minInterval, Mathf.Max(m_minInterval, m_maxInterval));
    }
}
