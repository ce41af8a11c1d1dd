using System;
using System.Collections.Generic;
using NodeCanvas.Framework;
using UnityEngine;

/// <summary>
/// A row of zones on the pendulum's arc, laid side by side from the group's position. A group with
/// a duration slides along the arc while the pendulum swings, turning back at either end.
/// Angles run from 0 to 70 degrees, as the pendulum samples them.
/// </summary>
public class PendulumZoneGroup : MonoBehaviour
{
    /// <summary>
    /// Which way a moving group sets off.
    /// </summary>
    public enum Direction
    {
        Right,
        Left
    }

    [Serializable]
    public class ZoneData
    {
        public Pendulum.ArcSize Size = Pendulum.ArcSize._5;
        /// <summary>
        /// Failure zones are blank.
        /// </summary>
        public ChanceType ChanceType = ChanceType.Success;
    }

    [Serializable]
    public class Data
    {
        public List<ZoneData> Zones = new List<ZoneData>();
        /// <summary>
        /// Angle of the group's first zone.
        /// </summary>
        public float Offset;
        public BBParameter<Direction> Direction = new BBParameter<Direction>(PendulumZoneGroup.Direction.Right);
        /// <summary>
        /// Seconds the group takes to slide from one end of the arc to the other at the normal
        /// swing time; zero keeps it still.
        /// </summary>
        public float Duration;
    }

    private const float k_arcRange = 70.0f;
    private const float k_pivotRange = 68.0f;

    private readonly List<PendulumArc> m_zones = new List<PendulumArc>();
    private Transform m_endPiece;
    private Transform m_pivot;
    private Action<string> m_triggerEffect;

    private float m_width;
    private float m_position;
    private float m_duration;
    private Direction m_direction;

    private bool m_moving;
    private float m_moveStartTime;
    private float m_moveStartPhase;

    /// <summary>
    /// Seconds to slide across the arc once; zero or less keeps the group still. A change while
    /// moving carries on from where the group is.
    /// </summary>
    public float Duration
    {
        get { return m_duration; }
        set
        {
            if (m_moving)
            {
                float time = Time.time;
                UpdatePosition(time);
                m_moveStartPhase = GetPhase();
                m_moveStartTime = time;
            }
            m_duration = value;
        }
    }

    private float FreeRange
    {
        get { return Mathf.Max(0.0f, k_arcRange - m_width); }
    }

    private void Update()
    {
        if (m_moving)
        {
            UpdatePosition(Time.time);
        }
    }

    /// <summary>
    /// Builds the zones from the pieces; the duration is scaled by the pendulum's time multiplier.
    /// </summary>
    public void Init(Data a_data, Transform a_pivot, Pendulum.PendulumPieces a_pieces, float a_timeMultiplier)
    {
        CleanUp();

        m_pivot = a_pivot;
        m_direction = a_data.Direction != null ? a_data.Direction.value : Direction.Right;
        m_duration = a_data.Duration * a_timeMultiplier;
        m_moving = false;

        float offset = 0.0f;
        for (int i = 0; i < a_data.Zones.Count; ++i)
        {
            ZoneData zoneData = a_data.Zones[i];
            PendulumArc prefab = GetPiece(a_pieces, zoneData.Size);
            if (prefab == null)
            {
                Debug.LogWarning("PendulumZoneGroup: no piece for arc size " + zoneData.Size, this);
                continue;
            }

            PendulumArc zone = ObjectUtils.Instantiate(prefab, transform, false);
            zone.gameObject.SetActive(true);
            zone.SetWidth(GetDegrees(zoneData.Size));
            zone.SetChanceType(zoneData.ChanceType);
            if (zoneData.ChanceType == ChanceType.Failure)
            {
                zone.SetBlank();
            }
            zone.Offset = offset;
            offset += zone.Width;

            m_zones.Add(zone);
        }

        m_width = offset;

        if (a_pieces.m_endPiece != null && m_zones.Count > 0)
        {
            m_endPiece = ObjectUtils.Instantiate(a_pieces.m_endPiece, transform, false);
            m_endPiece.gameObject.SetActive(true);
        }

        m_position = Mathf.Clamp(a_data.Offset, 0.0f, FreeRange);
        PlaceZones();
    }

    /// <summary>
    /// The zone under the angle, counting a_buffer degrees either side of each zone; null when there
    /// is none.
    /// </summary>
    public PendulumArc GetZoneAt(float a_angle, float a_buffer)
    {
        for (int i = 0; i < m_zones.Count; ++i)
        {
            PendulumArc zone = m_zones[i];
            float start = m_position + zone.Offset;
            if (a_angle >= start - a_buffer && a_angle < start + zone.Width + a_buffer)
            {
                return zone;
            }
        }

        return null;
    }

    /// <summary>
    /// Adds the zones next to a_zone that share its chance type, so the block lights as one.
    /// </summary>
    public void SetAdjacent(List<PendulumArc> a_adjacentZones, PendulumArc a_zone)
    {
        int index = m_zones.IndexOf(a_zone);
        if (index < 0)
        {
            return;
        }

        for (int i = index - 1; i >= 0 && m_zones[i].ChanceType == a_zone.ChanceType; --i)
        {
            a_adjacentZones.Add(m_zones[i]);
        }

        for (int i = index + 1; i < m_zones.Count && m_zones[i].ChanceType == a_zone.ChanceType; ++i)
        {
            a_adjacentZones.Add(m_zones[i]);
        }
    }

    /// <summary>
    /// The best chance type of the zones; HugeFailure when there are none.
    /// </summary>
    public ChanceType GetBestChanceType()
    {
        ChanceType best = ChanceType.HugeFailure;
        for (int i = 0; i < m_zones.Count; ++i)
        {
            if (Pendulum.IsChanceBetter(m_zones[i].ChanceType, best))
            {
                best = m_zones[i].ChanceType;
            }
        }
        return best;
    }

    /// <summary>
    /// Sets a group with a duration sliding from where it is.
    /// </summary>
    public void Swing(Action<string> a_triggerEffect)
    {
        m_triggerEffect = a_triggerEffect;
        if (m_duration <= 0.0f || FreeRange <= 0.0f)
        {
            return;
        }

        m_moveStartPhase = GetPhase();
        m_moveStartTime = Time.time;
        m_moving = true;
    }

    /// <summary>
    /// Holds the group where it was at a_time, the time the pendulum stopped at.
    /// </summary>
    public void Stop(float a_time)
    {
        if (!m_moving)
        {
            return;
        }

        UpdatePosition(a_time);
        m_moving = false;

        if (m_triggerEffect != null)
        {
            m_triggerEffect("pendulum_zonemove_stop");
        }
    }

    /// <summary>
    /// Removes the zones and the end piece.
    /// </summary>
    public void CleanUp()
    {
        m_moving = false;

        for (int i = 0; i < m_zones.Count; ++i)
        {
            if (m_zones[i] != null)
            {
                ObjectUtils.Destroy(m_zones[i].gameObject);
            }
        }
        m_zones.Clear();

        if (m_endPiece != null)
        {
            ObjectUtils.Destroy(m_endPiece.gameObject);
            m_endPiece = null;
        }

        m_width = 0.0f;
        m_position = 0.0f;
    }

    /// <summary>
    /// The slide is a back-and-forth over the free range: a phase from 0 to the range runs right,
    /// from the range to twice it runs back left.
    /// </summary>
    private float GetPhase()
    {
        return m_direction == Direction.Right ? m_position : 2.0f * FreeRange - m_position;
    }

    private void UpdatePosition(float a_time)
    {
        float range = FreeRange;
        if (m_duration <= 0.0f || range <= 0.0f)
        {
            return;
        }

        float speed = range / m_duration;
        float phase = Mathf.Repeat(m_moveStartPhase + speed * (a_time - m_moveStartTime), 2.0f * range);
        m_position = phase <= range ? phase : 2.0f * range - phase;
        m_direction = phase <= range ? Direction.Right : Direction.Left;

        PlaceZones();
    }

    private void PlaceZones()
    {
        for (int i = 0; i < m_zones.Count; ++i)
        {
            Place(m_zones[i].transform, m_position + m_zones[i].Offset);
        }

        if (m_endPiece != null)
        {
            Place(m_endPiece, m_position + m_width);
        }
    }

    /// <summary>
    /// Turns a piece about the pivot to the angle, the way the pendulum turns its beam: 0 to 70
    /// degrees of the arc become -68 to 0 degrees about the pivot.
    /// </summary>
    private void Place(Transform a_piece, float a_angle)
    {
        if (m_pivot == null)
        {
            return;
        }

        float pivotAngle = -k_pivotRange + (a_angle / k_arcRange) * k_pivotRange;
        Quaternion parentRotation = m_pivot.parent != null ? m_pivot.parent.rotation : Quaternion.identity;

        a_piece.position = m_pivot.position;
        a_piece.rotation = parentRotation * Quaternion.Euler(0.0f, 0.0f, pivotAngle);
    }

    private static PendulumArc GetPiece(Pendulum.PendulumPieces a_pieces, Pendulum.ArcSize a_size)
    {
        switch (a_size)
        {
            case Pendulum.ArcSize._2: return a_pieces.m_arc2;
            case Pendulum.ArcSize._3: return a_pieces.m_arc3;
            case Pendulum.ArcSize._4: return a_pieces.m_arc4;
            case Pendulum.ArcSize._5: return a_pieces.m_arc5;
            case Pendulum.ArcSize._8: return a_pieces.m_arc8;
            case Pendulum.ArcSize._15: return a_pieces.m_arc15;
        }
        return null;
    }

    /// <summary>
    /// The arc sizes are named after their width in degrees.
    /// </summary>
    private static float GetDegrees(Pendulum.ArcSize a_size)
    {
        return float.Parse(a_size.ToString().Substring(1), System.Globalization.CultureInfo.InvariantCulture);
    }
}
