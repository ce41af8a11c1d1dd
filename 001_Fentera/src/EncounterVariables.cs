/*
 * Awake stores this component as the static Instance, and OnDestroy sets Instance back to null.
 */
using UnityEngine;

public class EncounterVariables : MonoBehaviour 
{
    private static EncounterVariables m_instance;

    public static EncounterVariables Instance
    {
        get { return m_instance; }
    }

    void Awake()
    {
        m_instance = this;
    }

    void OnDestroy()
    {
        m_instance = null;
    }
}
