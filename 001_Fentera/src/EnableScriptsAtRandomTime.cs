/*
 * Enables two groups of behaviours in sequence. After a random delay between m_time and
 * m_timeRandom, Turn enables m_scriptsTurn, and m_turnTime seconds later EnableScripts enables
 * m_scripts. Invoke calls both methods by name, so renaming either one breaks the chain.
 */
using UnityEngine;

public class EnableScriptsAtRandomTime : MonoBehaviour
{
    [SerializeField]
    private MonoBehaviour[] m_scriptsTurn;
    [SerializeField]
    private MonoBehaviour[] m_scripts;
    [SerializeField]
    private float m_turnTime;
    [SerializeField]
    private float m_time;
    [SerializeField]
    private float m_timeRandom;
    [SerializeField]
    private float m_YRotation;

	// Use this for initialization
	void Start ()
    {
        Invoke("Turn", Random.Range(m_time, m_timeRandom));
    }


    private void Turn()
    {
        foreach (MonoBehaviour script in m_scriptsTurn)
        {
            script.enabled = true;
        }
        Invoke("EnableScripts", m_turnTime);
    }

    private void EnableScripts()
    {
        foreach (MonoBehaviour script in m_scripts)
        {
            script.enabled = true;
        }
    }
}
