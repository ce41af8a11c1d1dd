/*
 * Measures frame time and allocated memory between BeginProfiling and StopProfiling and reports
 * them as GameAnalytics design events named LevelPerformance:<level>:<metric>. The instance
 * persists across scene loads and is reachable through Instance. While profiling, Update keeps a
 * smoothed frame time, tracks its minimum and maximum, samples it every 30th frame into a capped
 * list used for the average, and records peak allocated memory.
 */
using GameAnalyticsSDK;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Profiling;

public class PerformanceAnalytics : MonoBehaviour, IGlobalSingleton
{
    private const string k_analyticsCategroy = "LevelPerformance";
    private const int k_maxTimeSamples = 1000;

    private bool m_isProfiling;

    private float m_smoothedFrameTimeSeconds;
    private float m_minFrameTimeSeconds;
    private float m_maxFrameTimeSeconds;

    private long m_maxTotalAllocatedMemory;

    private string m_levelName = string.Empty;
    private List<float> m_frameTimeSamples = new List<float>(k_maxTimeSamples);

    public static PerformanceAnalytics Instance { get; private set; }
    public bool HasInstance { get { return Instance != null; } }
    private float AverageFrameTimeSeconds
    {
        get
        {
            float sum = 0;
            for (int i = 0; i < m_frameTimeSamples.Count; ++i)
            {
                sum += m_frameTimeSamples[i];
            }

            return sum / m_frameTimeSamples.Count;
        }
    }

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this);
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    private void Update()
    {
        if (!m_isProfiling)
        {
            return;
        }

        // Moves 10% toward this frame's unscaled delta. A smoothed 0.016 and a 0.026 spike give
        // 0.017, so single-frame spikes barely move the minimum and maximum.
        m_smoothedFrameTimeSeconds = Mathf.Lerp(m_smoothedFrameTimeSeconds, Time.unscaledDeltaTime, 0.1f);

        if (m_smoothedFrameTimeSeconds < m_minFrameTimeSeconds)
        {
            m_minFrameTimeSeconds = m_smoothedFrameTimeSeconds;
        }

        if (m_smoothedFrameTimeSeconds > m_maxFrameTimeSeconds)
        {
            m_maxFrameTimeSeconds = m_smoothedFrameTimeSeconds;
        }

        // One sample every 30th frame with a cap of 1000 keeps roughly 30000 frames of history.
        // The oldest sample is dropped first.
        if (Time.frameCount % 30 == 0)
        {
            if (m_frameTimeSamples.Count >= k_maxTimeSamples)
            {
                m_frameTimeSamples.RemoveAt(0);
            }

            m_frameTimeSamples.Add(m_smoothedFrameTimeSeconds);
        }

        if (Profiler.GetTotalAllocatedMemoryLong() > m_maxTotalAllocatedMemory)
        {
            m_maxTotalAllocatedMemory = Profiler.GetTotalAllocatedMemoryLong();
        }
    }

    /// <summary>
    /// Calling this while already profiling submits the previous level's results first. The minimum
    /// starts at float.MaxValue and the maximum at float.MinValue, so the first Update replaces
    /// both.
    /// </summary>
    public void BeginProfiling(string a_levelName)
    {
        if (m_isProfiling)
        {
            StopProfiling();
        }

        m_isProfiling = true;
        m_levelName = a_levelName;

        m_smoothedFrameTimeSeconds = Time.unscaledDeltaTime;
        m_minFrameTimeSeconds = float.MaxValue;
        m_maxFrameTimeSeconds = float.MinValue;

        m_frameTimeSamples.Clear();

        m_maxTotalAllocatedMemory = 0;
    }

    public void StopProfiling()
    {
        if (!m_isProfiling)
        {
            return;
        }

        m_isProfiling = false;

        SubmitAnalytics();
    }

    /// <summary>
    /// FPS is the inverse of frame time, so the slowest smoothed frame gives minFPS: a maximum of
    /// 0.05 s reports 20. Memory is bytes divided by 1024 twice, so 268435456 bytes reports 256.
    /// </summary>
    private void SubmitAnalytics()
    {
        string analyticsEvent = k_analyticsCategroy + ":" + m_levelName;

        GameAnalytics.NewDesignEvent(analyticsEvent + ":maxFPS", 1 / m_minFrameTimeSeconds);
        GameAnalytics.NewDesignEvent(analyticsEvent + ":minFPS", 1 / m_maxFrameTimeSeconds);
        GameAnalytics.NewDesignEvent(analyticsEvent + ":averageFPS", 1 / AverageFrameTimeSeconds);

        GameAnalytics.NewDesignEvent(analyticsEvent + ":maxTotalAllocatedMemoryMB", (float)(m_maxTotalAllocatedMemory / 1024.0 / 1024.0));
    }
}
