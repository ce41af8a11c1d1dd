/*
 * Stimulus carrying a destination Transform, stored as given and exposed read-only.
 */
using Fentera;
using UnityEngine;

public class StimulusSpawn : Stimulus
{
    private Transform m_destination;

    public StimulusSpawn(Transform a_destination)
    {
        m_destination = a_destination;
    }

    public Transform Destination
    {
        get { return m_destination; }
    }
}
