using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits beside a CardContainer and names the flight paths its cards take: to particular
/// containers when they leave, and into this container when they arrive (per landing index).
/// </summary>
public class CardMotionConfig : MonoBehaviour
{
    [Serializable]
    public class ToEntry
    {
        public CardContainer Container;
        public FlightPath FlightPath;
    }

    /// <summary>
    /// Flight paths for cards leaving this container to the listed containers.
    /// </summary>
    [SerializeField]
    private List<ToEntry> m_to = new List<ToEntry>();

    /// <summary>
    /// Flight paths for cards arriving here, by landing index; indexes past the end use the last
    /// one.
    /// </summary>
    [SerializeField]
    private FlightPath[] m_arriveFlightPaths = new FlightPath[0];

    /// <summary>
    /// The flight path from a_from into a_to at a_index: the from container's path to a_to comes
    /// first, then the to container's arrival path, otherwise null (a straight flight).
    /// </summary>
    public static FlightPath GetFlightPath(CardContainer a_from, CardContainer a_to, int a_index)
    {
        if (a_from != null && a_from.CardMotionConfig != null)
        {
            FlightPath leavePath = a_from.CardMotionConfig.GetToFlightPath(a_to);
            if (leavePath != null)
            {
                return leavePath;
            }
        }

        if (a_to != null && a_to.CardMotionConfig != null)
        {
            return a_to.CardMotionConfig.GetArriveFlightPath(a_index);
        }

        return null;
    }

    private FlightPath GetToFlightPath(CardContainer a_to)
    {
        for (int i = 0; i < m_to.Count; i++)
        {
            if (m_to[i].Container == a_to)
            {
                return m_to[i].FlightPath;
            }
        }
        return null;
    }

    private FlightPath GetArriveFlightPath(int a_index)
    {
        if (m_arriveFlightPaths == null || m_arriveFlightPaths.Length == 0)
        {
            return null;
        }
        return m_arriveFlightPaths[Mathf.Clamp(a_index, 0, m_arriveFlightPaths.Length - 1)];
    }

    /// <summary>
    /// Cards leaving this container for a_container fly along a_flightPath; a second call for the
    /// same container replaces its path.
    /// </summary>
    public void AddTo(CardContainer a_container, FlightPath a_flightPath)
    {
        for (int i = 0; i < m_to.Count; i++)
        {
            if (m_to[i].Container == a_container)
            {
                m_to[i].FlightPath = a_flightPath;
                return;
            }
        }
        m_to.Add(new ToEntry() { Container = a_container, FlightPath = a_flightPath });
    }

    public void RemoveTo(CardContainer a_container)
    {
        m_to.RemoveAll(e => e.Container == a_container);
    }
}
