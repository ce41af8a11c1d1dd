using UnityEngine;

/// <summary>
/// Changes how long the hit reaction beside it lasts: scaled and lengthened, with its own scale
/// while the character is frozen.
/// </summary>
public class ActionHitDurationModifier : MonoBehaviour
{
    [SerializeField]
    private float m_multiplier = 1.0f;
    [SerializeField]
    private float m_frozenMultiplier = 1.0f;
    [SerializeField]
    private float m_addedTime;

    private const float k_minDuration = 0.01f;

    public float GetDuration(Controller a_controller, float a_duration)
    {
        float multiplier = a_controller != null && a_controller.IsFrozen() ? m_frozenMultiplier : m_multiplier;
        return Mathf.Max(k_minDuration, a_duration * multiplier + m_addedTime);
    }
}
