/*
 * Holds an actor in a snare until it struggles free by building struggle time up to m_minDuration.
 * Each Process reads the move axis; an input far enough from the last counted one sets a left or
 * right wiggle direction, and a change of direction counts a struggle and stamps its real time.
 * Struggle time grows at a rate picked from average struggles per second while a struggle is
 * recent, or at m_minDuration / m_maxDuration otherwise, times the player's snare multiplier.
 * Begin locks the controller's Snared state and turns the actor relative to the camera; completion
 * unlocks it, fires snare_break and removes the player warning.
 */
using Fentera;
using Fentera.Cameras;
using UnityEngine;

public class ActionSnared : ActionDisabled
{
    [SerializeField]
    private float m_minDuration = 3f;
    [SerializeField]
    private float m_maxDuration = 6f;
    /// <summary>
    /// Begin turns this into the recent-struggle window as 1 / value: 4 gives 0.25 s, after which a
    /// struggle no longer counts as recent.
    /// </summary>
    [SerializeField]
    private float m_inputsPerSecond = 4f;
    private float m_struggleDecay = 0.4f; // time to reset the struggle meter
    [SerializeField]
    private float m_minInputDelta = 0.3f; // minimum delta between two inputs to be considered a struggle
    [SerializeField]
    private float m_startingStruggleStrength = 0.025f;
    /// <summary>
    /// Each counted input grows the wiggle smoothing weight by this value times deltaTime / 2,
    /// capped by m_struggleStrengthMax.
    /// </summary>
    [SerializeField]
    private float m_struggleStrengthIncrease = 0.01f;
    [SerializeField]
    private float m_struggleStrengthMax = 0.4f;
    [SerializeField]
    private string m_startShakeEffect;
    [SerializeField]
    private string m_breakFreeShakeEffect;
    private Vector2 m_inputDirection;
    private Vector2 m_lastInputAxis = Vector2.zero;
    private float[] m_inputMagnitudeBuffer;
    private int m_inputBufferIndex; // bufferIndex for when we add to inputMagnitudeBuffer
    private float m_animVarWiggleDir;
    private float m_wiggleDirSmooth;
    private float m_wiggleStrength;
    private float m_lastWiggleDirection;
    private PlayerController.WarningIndicator m_snaredWarning = new PlayerController.WarningIndicator(PlayerController.WarningIndicator.WarningLevel.Affected, 1, "warning_snared_start", "warning_snared_stop");
    private float m_snareStartedRealTime;
    private float m_lastStruggle;
    private float m_numStruggles;
    /// <summary>
    /// Set in Begin to m_minDuration / m_maxDuration, the rate with no recent input: with 3 and 6 s
    /// it is 0.5, so an idle snare lasts 3 / 0.5 = 6 s, while the top rate of 1 frees the actor in
    /// 3 s.
    /// </summary>
    private float m_minStruggleMultiplier;
    private float m_struggleTime;
    private bool m_reverseInputDirection;
    private float m_waggleAnimSpeed = 1f;
    private bool m_inputControlsWiggle;
    /// <summary>
    /// Set once completion starts so that Process stops reading input and adding struggle time.
    /// </summary>
    private bool m_completing;

    public float MaxWaggleProgress
    {
        get
        {
            // Fraction of the recent-struggle window elapsed since the last struggle; it is not
            // clamped, so it exceeds 1 once the window has passed.
            return (Time.realtimeSinceStartup - m_lastStruggle) / Mathf.Max(0.001f, m_struggleDecay);
        }
    }

    public float MaxWaggleTime
    {
        get
        {
            return m_struggleDecay;
        }
    }

    public float StruggleProgress
    {
        get
        {
            // Reaches 1 when the accumulated struggle time ends the snare through
            // CheckDisabledConditions.
            return m_struggleTime / m_minDuration;
        }
    }

    public float StruggleTime
    {
        get
        {
            if (m_lastStruggle + m_struggleDecay > Time.realtimeSinceStartup)
            {
                return m_minDuration;
            }
            else
            {
                return m_maxDuration;
            }
        }
    }

    public bool SnareActive
    {
        get
        {
            return CheckDisabledConditions();
        }
    }

    public float NumStruggles
    {
        get
        {
            return m_numStruggles;
        }
    }

    public Vector2 Input
    {
        get
        {
            return m_inputDirection;
        }

        set
        {
            m_inputDirection = value;
        }
    }

    protected override void Start()
    {
        base.Start();

        m_inputMagnitudeBuffer = new float[3];
    }

    public override bool Begin()
    {
        if (!base.Begin())
        {
            return false;
        }
        // Both durations must be positive: the no-input rate divides by m_maxDuration, and
        // progress divides by m_minDuration.
        if (m_maxDuration <= 0.0f || m_minDuration <= 0.0f)
        {
            Debug.LogError(
                $"{nameof(ActionSnared)}->{nameof(Begin)}() " +
                $"on {DebugUtils.GetGameObjectPathAndName(gameObject, this)} - maxDuration and minDuration have to be " +
                $"greater than 0! m_maxDuration({m_maxDuration}), m_minDuration({m_minDuration})"
            );
            return false;
        }
        m_completing = false;
        m_waggleAnimSpeed = 1f;
        Animator.SetGlobalSpeed(1f);
        m_numStruggles = 0;
        DoScreenShake(m_startShakeEffect);
        m_snareStartedRealTime = Time.realtimeSinceStartup;

        var controller = Controller;
        { // Temporarily lock snare control while it is handled via struggle
            // Only an existing Snared state is replaced, with a locked zero-duration one;
            // OnSnareCompleting later writes an unlocked one in its place.
            var snared = controller.Snared;
            if (snared != null)
            {
                controller.Snared = new Disabled
                {
                    Time = Time.time,
                    Duration = 0.0f,
                    Locked = true
                };
            }
        }

        if (controller is PlayerController playerController)
        {
            m_inputControlsWiggle = false;
            playerController.AddWarningIndicator(m_snaredWarning);
        }

        m_struggleDecay = 1f / Mathf.Max(0.001f, m_inputsPerSecond);
        {
            var targetWiggle = m_inputControlsWiggle ? 0.5f : 0f;
            Animator.SetFloat(UnityEngine.Animator.StringToHash("SnareWiggleDir"), targetWiggle);
            m_wiggleDirSmooth = 0.5f;
            m_wiggleStrength = m_startingStruggleStrength;

            // Zero places the last struggle far in the past, so no struggle counts as recent until
            // the first direction change.
            m_lastStruggle = 0;
            m_struggleTime = 0.0f;
            m_lastWiggleDirection = 0.0f;
            m_minStruggleMultiplier = 1.0f / (m_maxDuration / m_minDuration);
        }

        { // lookat
            var cameraEuler = PlayerCamera.Instance.transform.eulerAngles;
            var cameraYaw = cameraEuler.y;
            var actorYaw = Actor.transform.eulerAngles.y;

            // The absolute yaw difference ranges from 0 to 360, so 90 to 270 means the actor and
            // the camera face roughly opposite ways.
            float angleDiff = Mathf.Abs(cameraYaw - actorYaw);
            var actorEuler = Actor.transform.eulerAngles;

            var desiredLookAtEuler = PlayerCamera.Instance.transform.eulerAngles;
            desiredLookAtEuler.x = 0f; // pitch
            desiredLookAtEuler.z = 0f;  //roll

            if (angleDiff >= 90f && angleDiff <= 270f)
            { // currently facing the opposite way, so look at the player
                desiredLookAtEuler.y = (desiredLookAtEuler.y + 180f) % 360f;
                m_reverseInputDirection = true;
            }
            else
            { // currently facing the player, so look to the side
                // Example: camera yaw 10 and actor yaw 350 differ by 340, so the actor yaw becomes
                // -10 and the lerp lands on 6 instead of 78.
                if (angleDiff > 270f)
                    actorEuler.y -= 360f; // special case lerp adjustment
                m_reverseInputDirection = false;
            }

            // Moves 80% of the way toward the target on all three Euler axes, so pitch and roll
            // are also pulled toward zero.
            Actor.transform.localRotation = Quaternion.Euler(Vector3.Lerp(actorEuler, desiredLookAtEuler, 0.8f));
        }

        return true;
    }

    private void DoScreenShake(string a_shakeEffect)
    {
        if (string.IsNullOrEmpty(a_shakeEffect))
            return;

        var playerCamera = PlayerCamera.Instance;
        playerCamera.EffectSet.Trigger(a_shakeEffect, playerCamera.Model);
    }

    public override bool Process()
    {
        if (!base.Process())
            return false;

        if (m_completing)
        {
            return true;
        }

        Input = InputManager.Instance.GetAxis(InputAxis.Move);

        var wiggle = Input;

        const float kWiggleDeadzone = 0.02f;
        float targetWiggleDir = 0.5f;
        
        {
            // Input inside the deadzone on both axes leaves the target at the neutral 0.5.
            if ((Mathf.Abs(wiggle.x) > kWiggleDeadzone || Mathf.Abs(wiggle.y) > kWiggleDeadzone))
            {
                { // Only count an input if the new input vector is far away enough from the good older one
                    var deltaX = wiggle.x - m_lastInputAxis.x;
                    var deltaY = wiggle.y - m_lastInputAxis.y;
                    // Squared lengths avoid a square root: with m_minInputDelta 0.3, a move counts
                    // only at a squared distance of 0.09 or more.
                    var minSqrDelta = m_minInputDelta * m_minInputDelta;
                    var currSqrDelta = (deltaX * deltaX) + (deltaY * deltaY);
                    if (currSqrDelta < minSqrDelta)
                    {
                        // Too small to count overriding the wiggle direction
                        // So at least Keep current wiggle direction if is LR input
                        if (Mathf.Abs(wiggle.x) > kWiggleDeadzone)
                        {
                            targetWiggleDir = m_lastWiggleDirection;
                        }
                    } else
                    {
                        // Direction is 1 when x rose since the last counted input and 0 otherwise;
                        // only a change of direction counts a struggle, so alternating left and
                        // right is what raises m_numStruggles.
                        targetWiggleDir = (wiggle.x - m_lastInputAxis.x) >= 0f ? 1.0f : 0.0f;
                        m_lastInputAxis = wiggle;
                        m_wiggleStrength = Mathf.Min(Mathf.Clamp01(m_wiggleStrength + (m_struggleStrengthIncrease * Time.deltaTime / 2f)), m_struggleStrengthMax);
                        
                        if (m_lastWiggleDirection != targetWiggleDir)
                        {
                            m_numStruggles += 1f;
                            m_lastStruggle = Time.realtimeSinceStartup;
                            m_lastWiggleDirection = targetWiggleDir;
                        }
                    }
                }
            }
            
            SetTargetWiggle(targetWiggleDir);
        }

        // Recency is measured in unscaled real time, while the accumulation below uses scaled
        // deltaTime.
        float struggle = m_minStruggleMultiplier;
        if (m_lastStruggle + m_struggleDecay > Time.realtimeSinceStartup)
        {
            var struggleFromInputs = GetStruggleFromInputs();
            struggle = struggleFromInputs;
        }

        var playerController = Controller as PlayerController;
        if (playerController != null)
        {
            struggle *= playerController.SnareStruggleStrengthMultiplier;
        }
        m_struggleTime += struggle * Time.deltaTime;
        
        return true;
    }

    private float GetStruggleFromInputs()
    {
        var timeElapsed = (Time.realtimeSinceStartup - m_snareStartedRealTime);
        // Average struggles per real second since Begin: 12 struggles over 2 s is 6 per second,
        // which falls in the third band and returns 0.85.
        var struggleValue = m_numStruggles / timeElapsed;

        const float i0 = 3.5f;
        const float i1 = 4.9f;
        const float i2 = 6.3f;
        const float i3 = 9.8f;
        const float f0 = 0.4f;
        const float f1 = 0.6f;
        const float f2 = 0.85f;
        const float f3 = 0.95f;
        const float f4 = 1f;
        if (struggleValue <= i0)
        {
            return f0;
        } else if (struggleValue <= i1)
        {
            return f1;
        } else if (struggleValue <= i2)
        {
            return f2;
        } else if (struggleValue <= i3)
        {
            return f3;
        } else
        {
            return f4;
        }
    }

    public override void Complete()
    {
        m_completing = false;
        for (int i = 0; i < m_inputMagnitudeBuffer.Length; i++)
        {
            m_inputMagnitudeBuffer[i] = 0.0f;
        }
        // OnCompleting also calls OnSnareCompleting; this call releases the snare when Complete
        // runs while the base class's IsCompleting is false.
        if (!IsCompleting)
        {
            OnSnareCompleting();
        }

        // SetTargetWiggle may have left the animator at a speed of up to 1.5.
        Animator.SetGlobalSpeed(1f); // Reset

        base.Complete();
    }

    protected override void OnCompleting()
    {
        base.OnCompleting();

        m_completing = true;

        DoScreenShake(m_breakFreeShakeEffect);

        OnSnareCompleting();

        Animator.SetGlobalSpeed(1f);
    }

    private void OnSnareCompleting()
    {
        var controller = Controller;
        controller.Snared = new Disabled
        {
            Time = Time.time - 0.1f, // offset time by a little bit to avoid Dexterity effect triggering after break
            Duration = 0.0f,
            Locked = false
        };
        controller.TriggerKeyEvent("snare_break");

        if (controller is PlayerController playerController)
        {
            playerController.RemoveWarningIndicator(m_snaredWarning);
        }
    }

    private void SetTargetWiggle(float a_value)
    {
        if (m_inputControlsWiggle)
        {
            m_wiggleDirSmooth = m_wiggleDirSmooth * (1f - m_wiggleStrength) + a_value * m_wiggleStrength;
        }
        else
        {
            // With the 1.2 factor, only rates above 4.9 struggles per second (0.85 and up) pass
            // 0.75, raising speed by 0.75 per second up to 1.5; otherwise speed drops by 1 per
            // second back to 1.
            var currentStruggle = Mathf.Clamp01(GetStruggleFromInputs() * 1.2f);
            m_waggleAnimSpeed = currentStruggle > 0.75f
                ? Mathf.Min(1.5f, m_waggleAnimSpeed + Time.unscaledDeltaTime * 0.75f)
                : Mathf.Max(1f, m_waggleAnimSpeed - Time.unscaledDeltaTime * 1f);
            Animator.SetGlobalSpeed(m_waggleAnimSpeed);

            // Allows 0.2 s past the recent-struggle window before the value starts shrinking by
            // 20% per call toward 0.
            if (m_lastStruggle + m_struggleDecay + 0.2f > Time.realtimeSinceStartup)
            {
                m_wiggleDirSmooth = (currentStruggle * 0.2f) + (m_wiggleDirSmooth * 0.8f);
            }
            else
            {
                m_wiggleDirSmooth *= 0.8f;
            }
        }

        SetAnimatorVariableSnareWiggleDir(Animator, m_wiggleDirSmooth);
    }

    private void SetAnimatorVariableSnareWiggleDir(AnimatorProxy a_animator, float a_value)
    {
        // The stored value only gates updates and moves halfway to the new value when input does
        // not control the wiggle. The animator always gets the new value, mirrored as 1 - value
        // only when input controls the wiggle and direction is reversed.
        if (m_animVarWiggleDir != a_value)
        {
            m_animVarWiggleDir = m_inputControlsWiggle ? a_value : (a_value + m_animVarWiggleDir) * 0.5f;

            float dir = !m_inputControlsWiggle || !m_reverseInputDirection
                ? (a_value)
                : (1f - a_value);

            a_animator.SetFloat(UnityEngine.Animator.StringToHash("SnareWiggleDir"), dir);
        }
    }

    protected override bool CheckDisabledConditions()
    {
        // The snare stays active until struggle time reaches m_minDuration or the controller stops
        // reporting a snare.
        return m_struggleTime < m_minDuration && Controller.IsSnared();
    }
}
