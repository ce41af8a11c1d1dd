using UnityEngine;

/// <summary>
/// Sits beside an equipment ref whose equipment has an ability, and holds the numbers the trait
/// texts show for it.
/// </summary>
public class AbilityRef : MonoBehaviour
{
    [SerializeField]
    private int m_attackCounterTarget;

    [SerializeField]
    private float m_cooldown;

    /// <summary>
    /// How many attacks or counters charge the ability.
    /// </summary>
    public int AttackCounterTarget { get { return m_attackCounterTarget; } }

    public float Cooldown { get { return m_cooldown; } }
}
