using System;
using System.Collections;
using System.Collections.Generic;
using NodeCanvas.Framework;
using UnityEngine;

/// <summary>
/// The wheel of the wheel spin mini-game, on the wheel spin container: the cards sit round it, one
/// per segment, and the card at the front when it stops is the one chosen. Once started it turns at
/// full speed until braked; it then keeps turning for the difficulty's turn time and slows to a
/// stop over the out time (give or take the variance), settling on the nearest segment.
/// </summary>
public class WheelOfFortune : MonoBehaviour
{
    /// <summary>
    /// The cards of one part of the wheel: chance cards of the given types and the blackboard's cards.
    /// </summary>
    [Serializable]
    public class SegmentData
    {
        [IncludeParseVariables]
        public List<ChanceCardTask.ChanceTypeDescriptor> ChanceTypeDescriptors = new List<ChanceCardTask.ChanceTypeDescriptor>();
        public BBParameter<List<CardLink>> BBCards = new BBParameter<List<CardLink>>();
        public string Id;

        public SegmentData()
        {
        }
    }

    [Serializable]
    public class WheelData
    {
        [IncludeParseVariables]
        public List<SegmentData> Segments = new List<SegmentData>();

        public WheelData()
        {
        }
    }

    private enum State
    {
        Idle,
        Turning,
        Braking,
        Settling
    }

    /// <summary>
    /// The part that turns; the cards are its children. Defaults to this object.
    /// </summary>
    [SerializeField]
    private Transform m_wheel;

    /// <summary>
    /// Degrees a second at full speed.
    /// </summary>
    [SerializeField]
    private float m_turnSpeed = 540.0f;

    [SerializeField]
    private float m_settleDuration = 0.25f;

    [SerializeField]
    private float m_nudgeDuration = 0.3f;

    private Quaternion m_startRotation = Quaternion.identity;
    private float m_angle;
    private State m_state = State.Idle;
    private int m_segmentCount;

    /// <summary>
    /// How many times the player may still move the stopped wheel on by one segment.
    /// </summary>
    public int NudgesLeft { get; set; }

    /// <summary>
    /// Steps added to the difficulty of the current spin.
    /// </summary>
    public int DifficultyOffset { get; set; }


    /// <summary>
    /// The segment at the front of the wheel.
    /// </summary>
    public int SelectedIndex
    {
        get
        {
            if (m_segmentCount <= 0)
            {
                return -1;
            }
            int index = Mathf.RoundToInt(-m_angle / SegmentAngle) % m_segmentCount;
            return index < 0 ? index + m_segmentCount : index;
        }
    }

    private float SegmentAngle
    {
        get { return 360.0f / Mathf.Max(1, m_segmentCount); }
    }

    private void Awake()
    {
        if (m_wheel == null)
        {
            m_wheel = transform;
        }
        m_startRotation = m_wheel.localRotation;
    }

    private void Update()
    {
        if (m_state == State.Turning)
        {
            Turn(m_turnSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Puts the wheel back to its start for a new game of a_segmentCount segments.
    /// </summary>
    public void ResetWheel(int a_segmentCount)
    {
        StopAllCoroutines();
        m_segmentCount = a_segmentCount;
        m_state = State.Idle;
        m_angle = 0.0f;
        NudgesLeft = 0;
        DifficultyOffset = 0;
        ApplyAngle();
    }

    /// <summary>
    /// Starts the wheel turning at full speed.
    /// </summary>
    public void StartSpin()
    {
        StopAllCoroutines();
        m_state = State.Turning;
    }

    /// <summary>
    /// Brakes a turning wheel with the timing of a_difficulty; a_onStopped gets the chosen segment.
    /// </summary>
    public void Brake(WheelSpinDifficulty a_difficulty, Action<int> a_onStopped)
    {
        if (m_state != State.Turning)
        {
            return;
        }

        float turnDuration = a_difficulty != null ? a_difficulty.TurnDuration : 0.0f;
        float outDuration = a_difficulty != null ? a_difficulty.OutDuration : 1.0f;
        float outVariance = a_difficulty != null ? a_difficulty.OutVariance : 0.0f;
        outDuration = Mathf.Max(0.1f, outDuration + UnityEngine.Random.Range(-outVariance, outVariance));

        StartCoroutine(DoBrake(turnDuration, outDuration, a_onStopped));
    }

    /// <summary>
    /// Moves a stopped wheel on by one segment, a_direction 1 or -1, using up a nudge.
    /// </summary>
    public bool Nudge(int a_direction, Action<int> a_onStopped)
    {
        if (m_state != State.Idle || NudgesLeft <= 0 || a_direction == 0)
        {
            return false;
        }

        NudgesLeft--;
        float target = SnappedAngle(m_angle) - Mathf.Sign(a_direction) * SegmentAngle;
        StartCoroutine(DoSettle(target, m_nudgeDuration, a_onStopped));
        return true;
    }

    private IEnumerator DoBrake(float a_turnDuration, float a_outDuration, Action<int> a_onStopped)
    {
        m_state = State.Braking;

        float elapsed = 0.0f;
        while (elapsed < a_turnDuration)
        {
            Turn(m_turnSpeed * Time.deltaTime);
            elapsed += Time.deltaTime;
            yield return null;
        }

        // Slows evenly from full speed to a stop.
        elapsed = 0.0f;
        while (elapsed < a_outDuration)
        {
            float speed = m_turnSpeed * (1.0f - elapsed / a_outDuration);
            Turn(speed * Time.deltaTime);
            elapsed += Time.deltaTime;
            yield return null;
        }

        yield return StartCoroutine(DoSettle(SnappedAngle(m_angle), m_settleDuration, a_onStopped));
    }

    private IEnumerator DoSettle(float a_targetAngle, float a_duration, Action<int> a_onStopped)
    {
        m_state = State.Settling;

        float startAngle = m_angle;
        float elapsed = 0.0f;
        while (elapsed < a_duration)
        {
            elapsed += Time.deltaTime;
            m_angle = Mathf.Lerp(startAngle, a_targetAngle, Mathf.SmoothStep(0.0f, 1.0f, elapsed / a_duration));
            ApplyAngle();
            yield return null;
        }

        m_angle = a_targetAngle;
        ApplyAngle();
        m_state = State.Idle;

        if (a_onStopped != null)
        {
            a_onStopped(SelectedIndex);
        }
    }

    /// <summary>
    /// The wheel turns so the cards pass the front from the last index down to the first.
    /// </summary>
    private void Turn(float a_degrees)
    {
        m_angle = Mathf.Repeat(m_angle + a_degrees, 360.0f);
        ApplyAngle();
    }

    private float SnappedAngle(float a_angle)
    {
        float segment = SegmentAngle;
        return Mathf.Round(a_angle / segment) * segment;
    }

    private void ApplyAngle()
    {
        if (m_wheel != null)
        {
            m_wheel.localRotation = m_startRotation * Quaternion.Euler(0.0f, m_angle, 0.0f);
        }
    }
}
