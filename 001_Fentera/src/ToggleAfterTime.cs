/*
 * After m_timeToChange seconds, deactivates the initial object, activates the final one, and
 * disables this component so the swap happens once.
 */
using UnityEngine;

public class ToggleAfterTime : MonoBehaviour
{
    [SerializeField]
    private GameObject m_initialGameObject;

    [SerializeField]
    private GameObject m_finalGameObject;

    [SerializeField]
    private float m_timeToChange = 10f;

    private float m_timeLeft;

    // Methods
    private void Awake()
    {
        m_timeLeft = m_timeToChange;
    }

    private void Update()
    {
        m_timeLeft = m_timeLeft - Time.deltaTime;
        // Either object may be left unassigned; the Unity null checks skip it.
        if (m_timeLeft <= 0f)
        {
            if (m_initialGameObject)
            {
                m_initialGameObject.SetActive(false);
            }

            if (m_finalGameObject)
            {
                m_finalGameObject.SetActive(true);
            }

            base.enabled = false;
        }
    }
}
