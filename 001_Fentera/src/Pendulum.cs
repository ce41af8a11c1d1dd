/*
 * Drives a swinging-beam timing prop. Init builds zone groups from Data and fades the zones and
 * arm in. Swing starts the beam, Update moves it each frame and highlights the best zone under it,
 * and Stop freezes it so Evaluate can report the chance type there. Beam position is a triangle
 * wave over m_pivotTime, eased by QuadraticEaseInOut and mapped to a pivot rotation of -68 to 0
 * degrees and a lookup angle of 0 to 70. Fades, result spins and glows run as coroutines;
 * ShowResult, Init and OnPlayFinish stop every running one first. After a round, OnPlayFinish and
 * Reset ease the pivot back in Update and then destroy the zone groups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Fentera;
using Fentera.Annotations;
using NodeCanvas.Framework;
using UnityEngine;
using Action = System.Action;

/// <summary>
/// Init must run before Swing. Swing and Stop may then alternate, each resuming from the phase the
/// last Stop stored.
/// </summary>
public class Pendulum : AnimatedProp {
    [SerializeField]
    private PendulumZoneGroup m_zoneGroupPrefab;
    [SerializeField]
    private Transform m_zoneHolder;
    [SerializeField]
    private UISelectableGroup m_selectableGroup;
    [SerializeField]
    private Transform m_pivot;
    [SerializeField]
    private PendulumPieces[] m_pieces;
    [SerializeField]
    private PendulumResults m_results;
    [SerializeField]
    private PendulumArm m_pendulumArm;
    [SerializeField]
    private float m_widerBeamWidth = 0.6f;
    private const float ARC_RANGE = 70;
    /// <summary>
    /// Shared by every Pendulum through the static WiderBeam property. Any nonzero value adds two
    /// lookup samples at plus and minus m_widerBeamWidth degrees and widens the beam by
    /// WideBeamScale.
    /// </summary>
    private static int m_widerBeam;
    private PendulumDifficulty m_difficulty;
    private float m_speed;
    /// <summary>
    /// Last multiplier computed by SetDifficulty, kept so the next call can rescale zone durations
    /// by the ratio of new to old.
    /// </summary>
    private float m_globalTimeMultiplier = 1;
    /// <summary>
    /// Seconds for one sweep from one edge to the other; a full back-and-forth cycle takes twice
    /// this.
    /// </summary>
    private float m_pivotTime = 1;
    public static int WiderBeam {
        get {
            return m_widerBeam;
        }
        set {
            m_widerBeam = value;
        }
    }

    public UISelectableGroup SelectableGroup {
        get {
            return m_selectableGroup;
        }
    }

    /// <summary>
    /// Invoked at the end of ShowArm, once the arm has faded in.
    /// </summary>
    public Delegate OnReady {
        get;
        set;
    }

    public bool IsSwinging {
        get {
            return m_isSwinging;
        }
    }

    public PendulumReplay? Replay {
        get {
            return m_replay;
        }
        // Recomputes with zero offsets to take off a previous replay's offsets, then applies the
        // new replay's offsets. Setting null only restores the base swing time.
        set {
            if (m_replay.HasValue) {
                SetDifficulty(0, 0);
            }

            m_replay = value;
            if (m_replay.HasValue) {
                SetDifficulty(m_replay.Value.DifficultyOffset, m_replay.Value.TimeOffset);
            }
        }
    }

    [NonSerialized]
    public bool CanPromptReplay = true;
    /// <summary>
    /// Cleared when OnPlayFinish ends the round.
    /// </summary>
    [NonSerialized]
    public List<Agent> ReplayTrackers = new List<Agent>();

    private List<PendulumZoneGroup> m_zoneGroups = new List<PendulumZoneGroup>();
    private List<PendulumArc> m_adjacentHighlights = new List<PendulumArc>();

    /// <summary>
    /// Zone under the beam at the last UpdatePosition. Evaluate and GlowArm read it, and Reset
    /// clears it.
    /// </summary>
    private PendulumArc m_highlightZone;
    private ChanceType m_highlightChanceType;
    private bool m_isSwinging;

    private bool m_doReset;
    private float m_resetTimer;

    private float m_animStartTime;
    private PendulumReplay? m_replay;

    private Color m_armMeshStartColor;
    private float m_armSpotLightStartIntensity;
    private float m_armPointLightStartIntensity;

    private float m_armMeshStartEmission;
    private Color m_armMeshInvisibleColor;

    /// <summary>
    /// SetZoneVisibility lerps between these two positions to slide the zones in and out.
    /// </summary>
    private Vector3 m_zoneHolderStartPos;
    private Vector3 m_zoneHolderHidePos;

    private Color m_armMeshGlowColor;

    /// <summary>
    /// Phase in the range 0 to 2 saved by Stop, where 0 to 1 is going out and 1 to 2 is coming
    /// back. Swing resumes from it, and Reset sets it to 0.
    /// </summary>
    private float m_animStopPercent;
    private Action<string> m_triggerEffect;

    /// <summary>
    /// Caches the arm's starting tint, emission and light levels so the fades can lerp back to
    /// them. The hidden zone position is built 0.014 further along local z, and the prop starts
    /// with arm and zones hidden.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        m_armMeshStartColor = m_pendulumArm.Mesh.material.GetColor("_TintColor");
        m_armMeshStartEmission = m_pendulumArm.Mesh.material.GetFloat("_EmissionGain");

        m_armSpotLightStartIntensity = m_pendulumArm.SpotLight.intensity;
        m_armPointLightStartIntensity = m_pendulumArm.PointLight.intensity;

        m_zoneHolderStartPos = m_zoneHolder.localPosition;
        m_zoneHolderHidePos = m_zoneHolderStartPos;
        m_zoneHolderHidePos.z += 0.014f;

        HideResults();

        m_armMeshInvisibleColor = m_armMeshStartColor;
        m_armMeshInvisibleColor.a = 0;

        SetArmVisibility(0, false);
        SetZoneVisibility(0);
    }

    protected void Update() {
        if (m_isSwinging) {
            m_lastUpdateTime = Time.time;
            UpdatePosition(m_lastUpdateTime);
        }
        else if (m_doReset) {
            // The return timer grows by 0.33 per second, so the return takes about three seconds.
            m_resetTimer += Time.deltaTime * 0.33f;

            // The start angle is re-read every frame, so each SmoothStep call moves from the
            // current rotation toward 326 degrees. When the timer reaches 1 the reset ends and the
            // zone groups are destroyed.
            float start = MathUtils.WrapDegrees(m_pivot.localEulerAngles.z);
            m_pivot.localRotation = Quaternion.Euler(0, 0, Mathf.SmoothStep(start, 326, m_resetTimer));
            if (m_resetTimer >= 1) {
                m_doReset = false;
                m_resetTimer = 0;
                CleanUp();
            }
        }
    }
    /// <summary>
    /// Tracks which edge effect fires next: true means the left edge has fired and the right edge
    /// is awaited.
    /// </summary>
    private bool m_effectBeamLeft;
    public const float EdgeDetectionTolerance = 0.025735294f;
    /// <summary>
    /// Time of the last frame drawn while swinging. Stop uses it so the frozen pose and the
    /// evaluated zone match what was last shown.
    /// </summary>
    private float m_lastUpdateTime;
    private Transform m_resultTransform;

    private void UpdatePosition(float a_time) {
        // Phase within a cycle of 2 × m_pivotTime, in half-swing units, folded above 1 into a
        // triangle wave. With m_pivotTime 2, elapsed 5 gives 1/2 = 0.5; elapsed 7 gives 3/2 = 1.5,
        // which folds to 0.5 on the way back.
        float animTime = ((a_time - m_animStartTime) % (m_pivotTime * 2)) / m_pivotTime;
        if (animTime > 1) {
            animTime = 2 - animTime;
        }
        float percent = QuadraticEaseInOut(animTime);

        // Flipping the flag makes each edge fire once per pass, even though percent stays inside
        // the tolerance for several frames.
        if (percent <= EdgeDetectionTolerance && !m_effectBeamLeft) {
            m_effectBeamLeft = true;
            TriggerTaskEffect("pendulum_beam_left_edge");
        }
        else if (percent >= 1f - EdgeDetectionTolerance && m_effectBeamLeft) {
            m_effectBeamLeft = false;
            TriggerTaskEffect("pendulum_beam_right_edge");
        }
        
        // Percent 0 puts the pivot at -68 degrees and percent 1 at 0, while the zone lookup angle
        // runs from 0 to 70.
        m_pivot.localRotation = Quaternion.Euler(0, 0, -68 + (percent * 68));
        float angle = percent * 70;

        PendulumArc newZone = null;
        PendulumZoneGroup zoneGroup = null;
        int groupIndex = -1;
        List<PendulumArc> adjacentZones = new List<PendulumArc>();
        // Samples the centre with a 0.1 buffer and points 0.3 degrees either side with 0.15. A
        // later sample may replace the pick only with a strictly better chance, so the best zone
        // across the beam's width wins.
        EvaluateZoneGroups(angle, 0.1f, ref newZone, ref zoneGroup, ref groupIndex);
        EvaluateZoneGroups(angle - 0.3f, 0.15f, ref newZone, ref zoneGroup, ref groupIndex);
        EvaluateZoneGroups(angle + 0.3f, 0.15f, ref newZone, ref zoneGroup, ref groupIndex);
        if (m_widerBeam != 0) {
            EvaluateZoneGroups(angle - m_widerBeamWidth, 0.15f, ref newZone, ref zoneGroup, ref groupIndex);
            EvaluateZoneGroups(angle + m_widerBeamWidth, 0.15f, ref newZone, ref zoneGroup, ref groupIndex);
        }

        if (zoneGroup != null) {
            zoneGroup.SetAdjacent(adjacentZones, newZone);
        }

        // Highlights and beam scale change only when the picked zone changes, not every frame.
        if (m_highlightZone != newZone) {
            if (m_highlightZone != null) {
                m_highlightZone.SetHighlight(false);
            }
            for (int i = 0; i < m_adjacentHighlights.Count; i++) {
                m_adjacentHighlights[i].SetHighlight(false);
            }
            m_adjacentHighlights.Clear();

            m_highlightZone = newZone;
            // The beam's x scale is 1 for the normal beam and WideBeamScale while WiderBeam is
            // set.
            float beamScale = m_widerBeam == 0 ? 1 : m_pendulumArm.WideBeamScale;
            if (m_highlightZone != null) {
                SetHighLightChanceType(m_highlightZone.ChanceType);

                m_highlightZone.SetHighlight(true);

                m_adjacentHighlights.AddRange(adjacentZones);
                for (int i = 0; i < m_adjacentHighlights.Count; i++) {
                    m_adjacentHighlights[i].SetHighlight(true);
                }
                
                // Beam length comes from the entry for the group that holds the zone, so
                // BeamScales needs one entry per zone group.
                m_pendulumArm.BeamTransform.localScale = new Vector3(beamScale, 1, m_pendulumArm.BeamScales[groupIndex]);
            }
            else {
                // With no zone under the beam, the outcome counts as Failure.
                m_pendulumArm.BeamTransform.localScale = new Vector3(beamScale, 1, 0.995f);
                SetHighLightChanceType(ChanceType.Failure);
            }
        }
    }

    /// <summary>
    /// Fires the stop effect for the previous type, then the start effect for the new one. Failure
    /// to Success fires pendulum_highlight_failure_stop, then pendulum_highlight_success. Passing
    /// the current type fires nothing.
    /// </summary>
    private void SetHighLightChanceType(ChanceType a_chanceType) {
        if (a_chanceType == m_highlightChanceType) {
            return;
        }

        string chance = string.Empty;
        switch (m_highlightChanceType) {
            case ChanceType.Failure: chance = "failure"; break;
            case ChanceType.HugeFailure: chance = "hugefailure"; break;
            case ChanceType.Success: chance = "success"; break;
            case ChanceType.HugeSuccess: chance = "hugesuccess"; break;
        }
        TriggerTaskEffect($"pendulum_highlight_{chance}_stop");

        m_highlightChanceType = a_chanceType;

        chance = string.Empty;
        switch (m_highlightChanceType) {
            case ChanceType.Failure: chance = "failure"; break;
            case ChanceType.HugeFailure: chance = "hugefailure"; break;
            case ChanceType.Success: chance = "success"; break;
            case ChanceType.HugeSuccess: chance = "hugesuccess"; break;
        }
        TriggerTaskEffect($"pendulum_highlight_{chance}");
    }

    /// <summary>
    /// Does nothing before Init has supplied a callback, or for an empty name.
    /// </summary>
    private void TriggerTaskEffect(string a_effect) {
        if (m_triggerEffect != null && !string.IsNullOrEmpty(a_effect)) {
            m_triggerEffect(a_effect);
        }
    }

    /// <summary>
    /// Groups are scanned in index order, and the first one with a zone at a_angle decides. If a
    /// zone is already picked and the new one is not strictly better, the scan ends and the old
    /// pick stays. Otherwise the new zone, its group and its index replace the refs.
    /// </summary>
    private void EvaluateZoneGroups(float a_angle, float a_buffer, ref PendulumArc a_zone, ref PendulumZoneGroup a_zoneGroup, ref int a_zoneGroupIndex) {
        for (int i = 0; i < m_zoneGroups.Count; i++) {
            PendulumArc newZone = m_zoneGroups[i].GetZoneAt(a_angle, a_buffer);
            if (newZone != null) {
                if (a_zone != null) {
                    if (!IsChanceBetter(newZone.ChanceType, a_zone.ChanceType)) {
                        return;
                    }
                }

                a_zone = newZone;
                a_zoneGroup = m_zoneGroups[i];
                a_zoneGroupIndex = i;
                break;
            }
        }
    }

    /// <summary>
    /// Maps 0 to 1 onto 0 to 1 with slow ends and a fast middle: 0.25 gives 0.125, 0.5 gives 0.5
    /// and 0.75 gives 0.875.
    /// </summary>
    private float QuadraticEaseInOut(float x) {
        x /= .5f;
        if (x < 1) {
            return 0.5f * x * x;
        }
        x--;
        return -0.5f * (x * (x - 2) - 1);
    }

    /// <summary>
    /// Resets the prop for a new round. It needs at least as many m_pieces as a_data.ZoneGroupData
    /// entries, since group i uses m_pieces[i].
    /// </summary>
    public void Init(Action<string> a_triggerEffect, [NotNull]Data a_data) {
        m_doReset = false;
        m_resetTimer = 0;
        m_triggerEffect = a_triggerEffect;
        m_difficulty = a_data.Difficulty.value;
        m_speed = (float)a_data.Speed.Value;
        m_highlightChanceType = ChanceType.Failure;
        // Stops fades or result animations left from an earlier round before new ones start.
        StopAllCoroutines();

        m_pendulumArm.BeamTransform.localScale = new Vector3(m_widerBeam == 0 ? 1 : m_pendulumArm.WideBeamScale, 1, 1);

        SetArmVisibility(0, false);
        SetZoneVisibility(0);

        Model.gameObject.SetActive(true);
        // Recomputes m_pivotTime from the new speed and difficulty, with no replay offsets.
        SetDifficulty(0, 0);
        m_pivot.localRotation = Quaternion.Euler(0, 0, -68);

        // The beam starts at the left edge, so the first edge effect to fire is the right one.
        m_effectBeamLeft = true;

        CleanUp();
        for (int i = 0; i < a_data.ZoneGroupData.Count; i++) {
            // Groups 0 and 1 sit at 0.002 and 0.001 along local z and later groups at 0, so the
            // first groups are stacked apart.
            PendulumZoneGroup zoneGroup = CreateZoneGroup(a_data.ZoneGroupData[i], m_pieces[i], i >= 2 ? 0 : 0.002f - i * 0.001f);
            m_zoneGroups.Add(zoneGroup);
        }

        StartCoroutine(HideResult());
        StartCoroutine(ShowArm());
    }

    /// <summary>
    /// The offsets are added to the dungeon only while the swing time is read, then taken off
    /// again, so the dungeon totals are left as before. Replay passes zero offsets first to
    /// restore the base swing time.
    /// </summary>
    private void SetDifficulty(int a_difficultyOffset, float a_timeOffset) {
        Dungeon dungeon = Challenge.Instance.Dungeon;
        dungeon.PendulumDifficultyOffset += a_difficultyOffset;
        dungeon.PendulumTimeOffset += a_timeOffset;

        PendulumSwingDifficulty swing = dungeon.GetPendulumSwing(m_difficulty);
        float old = m_globalTimeMultiplier;
        // Floored at 0.1 so a negative time offset cannot make the sweep time zero or negative.
        // For example, swing time 1.2 plus offset 0.3 gives 1.5, and with speed 2 m_pivotTime
        // becomes 3.
        m_globalTimeMultiplier = Mathf.Max(0.1f, swing.Time + dungeon.PendulumTimeOffset);
        m_pivotTime = m_speed * m_globalTimeMultiplier;

        // Zone durations scale by the new-to-old ratio so they keep pace with the beam; going from
        // 1.0 to 1.5 multiplies each Duration by 1.5.
        float diff = m_globalTimeMultiplier / old;
        for (int i = 0; i < m_zoneGroups.Count; i++) {
            PendulumZoneGroup zoneGroup = m_zoneGroups[i];
            zoneGroup.Duration *= diff;
        }

        dungeon.PendulumDifficultyOffset -= a_difficultyOffset;
        dungeon.PendulumTimeOffset -= a_timeOffset;
    }

    /// <summary>
    /// Fades the zones in over 0.3 s, then after a 0.25 s pause fades the arm in and calls OnReady.
    /// startTime is taken before the pause, so the pause counts toward the 0.5 s arm fade.
    /// </summary>
    private IEnumerator ShowArm() {
        float blendTime = 0.3f;
        float startTime = Time.time;
        float percent = 0;
        while (percent < 1) {
            percent = Mathf.Clamp01((Time.time - startTime) / blendTime);
            SetZoneVisibility(percent);
            yield return null;
        }

        blendTime = 0.5f;
        startTime = Time.time;
        percent = 0;
        SetZoneVisibility(1);
        yield return new WaitForSeconds(0.25f);
        while (percent < 1) {
            percent = Mathf.Clamp01((Time.time - startTime) / blendTime);
            SetArmVisibility(percent);
            yield return null;
        }
        SetArmVisibility(1);

        m_effectSet.Trigger("beam_tip_fx_start", Model);

        if (OnReady != null) {
            OnReady();
        }
    }

    /// <summary>
    /// Fades from the glow colour down to invisible, since the arm is normally glowing when this
    /// runs.
    /// </summary>
    private IEnumerator HideArm() {
        float blendTime = 0.5f;
        float startTime = Time.time;
        float percent = 0;

        m_effectSet.Trigger("beam_tip_fx_stop", Model);
        while (percent < 1) {
            percent = Mathf.Clamp01((Time.time - startTime) / blendTime);
            SetArmVisibility(1 - percent, true);
            yield return null;
        }
        SetArmVisibility(0);
    }

    private IEnumerator HideZones() {
        float blendTime = 0.3f;
        float startTime = Time.time;
        float percent = 0;
        while (percent < 1) {
            percent = Mathf.Clamp01((Time.time - startTime) / blendTime);
            SetZoneVisibility(1 - percent);
            yield return null;
        }
        SetZoneVisibility(0);
    }

    /// <summary>
    /// Fades the glow in over 0.2 s toward the colour that GlowArm set just before.
    /// </summary>
    private IEnumerator DoGlowArm() {
        float blendTime = 0.2f;
        float startTime = Time.time;
        float percent = 0;
        while (percent < 1) {
            percent = Mathf.Clamp01((Time.time - startTime) / blendTime);
            SetArmGlow(percent);
            yield return null;
        }
        SetArmGlow(1);
    }

    /// <summary>
    /// Fades emission and tint back to their cached starting values over 0.2 s.
    /// </summary>
    private IEnumerator HideGlowArm() {
        float blendTime = 0.2f;
        float startTime = Time.time;
        float percent = 0;
        while (percent < 1) {
            percent = Mathf.Clamp01((Time.time - startTime) / blendTime);
            SetArmGlow(1 - percent);
            yield return null;
        }
        SetArmGlow(0);
    }

    /// <summary>
    /// Spins the result from 180 to 360 degrees about y over 0.75 s, then snaps to the equal angle
    /// 0. It holds for 0.75 s before calling back.
    /// </summary>
    private IEnumerator DoResult(Action a_callback) {
        Vector3 rotEuler = m_resultTransform.localRotation.eulerAngles;
        float startTime = Time.time;
        float percent = 0;
        float blendTime = 0.75f;
        while (percent < 1) {
            percent = Mathf.Clamp01((Time.time - startTime) / blendTime);
            rotEuler.y = 180 + (180 * percent);
            m_resultTransform.localRotation = Quaternion.Euler(rotEuler);
            yield return null;
        }

        rotEuler.y = 0;
        m_resultTransform.localRotation = Quaternion.Euler(rotEuler);
        yield return new WaitForSeconds(0.75f);

        if (a_callback != null) {
            a_callback();
        }
    }

    /// <summary>
    /// Skips when no result is shown; otherwise it waits a_delay and then runs the hide spin.
    /// </summary>
    private IEnumerator HideResult(float a_delay = 0) {
        if (m_resultTransform == null) {
            yield break;
        }

        yield return new WaitForSeconds(a_delay);
        yield return StartCoroutine(DoHideResult(null));
    }

    /// <summary>
    /// Spins from 0 to 180 degrees about y, then deactivates the result and forgets it, so later
    /// hides skip.
    /// </summary>
    private IEnumerator DoHideResult(Action a_callback) {
        Vector3 rotEuler = m_resultTransform.localRotation.eulerAngles;
        float startTime = Time.time;
        float percent = 0;
        float blendTime = 0.75f;
        while (percent < 1) {
            percent = Mathf.Clamp01((Time.time - startTime) / blendTime);
            rotEuler.y = 180 * percent;
            m_resultTransform.localRotation = Quaternion.Euler(rotEuler);
            yield return null;
        }

        rotEuler.y = 180;
        m_resultTransform.localRotation = Quaternion.Euler(rotEuler);
        m_resultTransform.gameObject.SetActive(false);
        m_resultTransform = null;

        if (a_callback != null) {
            a_callback();
        }
    }

    private void SetArmVisibility(float a_percent, bool a_fromGlow = false) {
        // a_fromGlow picks the glow colour instead of the start colour as the fully visible end.
        m_pendulumArm.Mesh.material.SetColor("_TintColor", Color.Lerp(m_armMeshInvisibleColor, !a_fromGlow ? m_armMeshStartColor : m_armMeshGlowColor, a_percent));
        m_pendulumArm.SpotLight.intensity = Mathf.Lerp(0, m_armSpotLightStartIntensity, a_percent);
        m_pendulumArm.PointLight.intensity = Mathf.Lerp(0, m_armPointLightStartIntensity, a_percent);
    }

    private void SetArmGlow(float a_percent) {
        // At full glow, emission rises by m_emissionExtra and the tint reaches the colour set by
        // GlowArm.
        m_pendulumArm.Mesh.material.SetFloat("_EmissionGain", Mathf.Lerp(m_armMeshStartEmission, m_armMeshStartEmission + m_results.m_emissionExtra, a_percent));
        m_pendulumArm.Mesh.material.SetColor("_TintColor", Color.Lerp(m_armMeshStartColor, m_armMeshGlowColor, a_percent));
    }

    private void SetZoneVisibility(float a_percent) {
        // 0 puts the zones at the hidden offset and 1 at their starting position.
        m_zoneHolder.localPosition = Vector3.Lerp(m_zoneHolderHidePos, m_zoneHolderStartPos, a_percent);
    }

    private void HideResults() {
        m_results.m_failure.SetActive(false);
        m_results.m_hugeFailure.SetActive(false);
        m_results.m_success.SetActive(false);
        m_results.m_hugeSuccess.SetActive(false);
    }

    private PendulumZoneGroup CreateZoneGroup(PendulumZoneGroup.Data a_data, PendulumPieces a_pieces, float a_zOffset) {
        // Passing the current multiplier starts each group's durations in step with the latest
        // SetDifficulty.
        PendulumZoneGroup zoneGroup = ObjectUtils.Instantiate<PendulumZoneGroup>(m_zoneGroupPrefab, m_zoneHolder, true);
        zoneGroup.transform.localPosition = new Vector3(0, 0, a_zOffset);
        zoneGroup.transform.localRotation = Quaternion.identity;

        zoneGroup.Init(a_data, m_pivot, a_pieces, m_globalTimeMultiplier);

        return zoneGroup;
    }

    /// <summary>
    /// Reads the zone picked at the last UpdatePosition, or Failure if there is none, so call it
    /// after Stop to get the final outcome.
    /// </summary>
    public ChanceType Evaluate() {
        ChanceType value = ChanceType.Failure;
        if (m_highlightZone != null) {
            value = m_highlightZone.ChanceType;
        }
        return value;
    }

    public ChanceType GetBestChanceType() {
        // Starts at the lowest rank so any group's best can replace it; with no groups it returns
        // HugeFailure.
        ChanceType value = ChanceType.HugeFailure;
        for (int i = 0; i < m_zoneGroups.Count; i++) {
            ChanceType chanceType = m_zoneGroups[i].GetBestChanceType();
            if (IsChanceBetter(chanceType, value)) {
                value = chanceType;
            }
        }
        return value;
    }

    public void ShowResult(ChanceType a_chanceType, Action a_callback) {
        // Cancels glow fades and hides still in progress before the result spin starts.
        StopAllCoroutines();
        HideResults();
        switch (a_chanceType) {
            case ChanceType.Failure: m_resultTransform = m_results.m_failure.transform; break;
            case ChanceType.HugeFailure: m_resultTransform = m_results.m_hugeFailure.transform; break;
            case ChanceType.Success: m_resultTransform = m_results.m_success.transform; break;
            case ChanceType.HugeSuccess: m_resultTransform = m_results.m_hugeSuccess.transform; break;
        }
        m_resultTransform.gameObject.SetActive(true);

        StartCoroutine(DoResult(a_callback));
    }

    /// <summary>
    /// Needs a result shown through ShowResult, since DoHideResult reads m_resultTransform.
    /// </summary>
    public void HideResult(Action a_callback) {
        StartCoroutine(DoHideResult(a_callback));
    }

    public void Swing() {
        m_doReset = false;
        int zgCount = 0;
        for (int i = 0; i < m_zoneGroups.Count; i++) {
            m_zoneGroups[i].Swing(m_triggerEffect);
            // Only groups with a positive Duration count as moving. The effect name ends in that
            // count, for example pendulum_zonemove_start_2.
            if (m_zoneGroups[i].Duration > 0) zgCount++;
        }
        if (zgCount > 0) {
            TriggerTaskEffect("pendulum_zonemove_start_"+zgCount);
        }

        m_isSwinging = true;
        // Backdates the start by the stored phase so motion resumes there. With m_pivotTime 2 and
        // phase 1.5, the start is 3 s ago and the beam keeps heading back to the left.
        m_animStartTime = Time.time - (m_animStopPercent * m_pivotTime);
    }

    /// <summary>
    /// The glow colour follows the current outcome from Evaluate.
    /// </summary>
    public void GlowArm() {
        switch (Evaluate()) {
            case ChanceType.Failure: m_armMeshGlowColor = m_pendulumArm.Failure; break;
            case ChanceType.HugeFailure: m_armMeshGlowColor = m_pendulumArm.HugeFailure; break;
            case ChanceType.Success: m_armMeshGlowColor = m_pendulumArm.Success; break;
            case ChanceType.HugeSuccess: m_armMeshGlowColor = m_pendulumArm.HugeSuccess; break;
        }

        StartCoroutine(DoGlowArm());
    }

    public void StopGlowArm() {
        StartCoroutine(HideGlowArm());
    }

    public void StopArm() {
        StartCoroutine(HideArm());
    }

    public void Stop() {
        float updateTime = m_lastUpdateTime;
        // Same phase formula as UpdatePosition but unfolded, so the stored value also records the
        // direction of travel.
        m_animStopPercent = ((updateTime - m_animStartTime) % (m_pivotTime * 2)) / m_pivotTime;
        // Redraws at that time so the pose and the highlight agree with the stored phase.
        UpdatePosition(updateTime);

        m_doReset = false;
        m_isSwinging = false;

        foreach (PendulumZoneGroup zoneGroup in m_zoneGroups) {
            zoneGroup.Stop(updateTime);
        }
    }
    
    /// <summary>
    /// Ends a round by hiding the zones now and the result after 0.5 s. Reset then starts the
    /// return that destroys the groups.
    /// </summary>
    public void OnPlayFinish() {
        ReplayTrackers.Clear();

        StopAllCoroutines();
        StartCoroutine(HideZones());
        StartCoroutine(HideResult(0.5f));
        Reset();
    }

    /// <summary>
    /// Clears all highlights and the stored phase, so the next Swing starts from the left edge.
    /// </summary>
    public void Reset() {
        m_animStopPercent = 0;
        m_resetTimer = 0;
        m_doReset = true;
        if (m_highlightZone != null) {
            m_highlightZone.SetHighlight(false);
            m_highlightZone = null;
        }

        for (int i = 0; i < m_adjacentHighlights.Count; i++) {
            m_adjacentHighlights[i].SetHighlight(false);
        }
        m_adjacentHighlights.Clear();
    }

    private void CleanUp() {
        for (int i = 0; i < m_zoneGroups.Count; i++) {
            // Entries may already be destroyed objects, which Unity compares equal to null.
            if (m_zoneGroups[i] != null) {
                m_zoneGroups[i].CleanUp();
                ObjectUtils.Destroy(m_zoneGroups[i].gameObject);
            }
        }
        m_zoneGroups.Clear();
    }

    public enum PendulumDifficulty {
        Easy,
        Medium,
        Hard,
        VeryHard,
        SuperHard
    }

    [Serializable]
    public class Data {
        /// <summary>
        /// Entry i is built with m_pieces[i] and, when highlighted, scales the beam by
        /// BeamScales[i].
        /// </summary>
        [IncludeParseVariables]
        public List<PendulumZoneGroup.Data> ZoneGroupData = new List<PendulumZoneGroup.Data>();
        /// <summary>
        /// Init casts Value to float, and SetDifficulty multiplies it by the difficulty multiplier
        /// into m_pivotTime.
        /// </summary>
        [IncludeParseVariables]
        public BBFloatRange Speed = new BBFloatRange(1, 1);
        /// <summary>
        /// Selects the dungeon's swing entry read in SetDifficulty.
        /// </summary>
        public BBParameter<PendulumDifficulty> Difficulty = new BBParameter<PendulumDifficulty>(PendulumDifficulty.Easy);
    }

    [Serializable]
    public class PendulumPieces {
        public PendulumArc m_arc2;
        public PendulumArc m_arc3;
        public PendulumArc m_arc4;
        public PendulumArc m_arc5;
        public PendulumArc m_arc8;
        public PendulumArc m_arc15;
        public Transform m_endPiece;
    }

    [Serializable]
    public class PendulumArm {
        public MeshRenderer Mesh;
        public Light SpotLight;
        public Light PointLight;
        public Color Failure;
        public Color HugeFailure;
        public Color Success;
        public Color HugeSuccess;
        public Transform BeamTransform;
        /// <summary>
        /// Indexed by zone-group index; the entry becomes the beam's z scale while that group holds
        /// the highlighted zone.
        /// </summary>
        public float[] BeamScales;
        public float WideBeamScale;
    }

    [Serializable]
    public class PendulumResults {
        public GameObject m_failure;
        public GameObject m_hugeFailure;
        public GameObject m_success;
        public GameObject m_hugeSuccess;
        /// <summary>
        /// Added to the starting emission when the glow is at full strength.
        /// </summary>
        public float m_emissionExtra = 0.2f;
    }

    public enum ArcSize {
        _2,
        _3,
        _4,
        _5,
        _8,
        _15
    }

    public delegate void Delegate();
    /// <summary>
    /// Compares by rank and requires a strictly greater one, so equal ranks are not better.
    /// </summary>
    public static bool IsChanceBetter(ChanceType a_value, ChanceType a_target) {
        int value = GetChanceValue(a_value);
        int target = GetChanceValue(a_target);
        return value > target;
    }
    /// <summary>
    /// Ranks HugeFailure 0, Failure 1, Success 2 and HugeSuccess 3; any other value ranks 0.
    /// </summary>
    private static int GetChanceValue(ChanceType a_chanceType) {
        switch (a_chanceType) {
            case ChanceType.HugeFailure: return 0;
            case ChanceType.Failure: return 1;
            case ChanceType.Success: return 2;
            case ChanceType.HugeSuccess: return 3;
        }
        return 0;
    }
}
