using UnityEngine;

/// <summary>
/// Sits beside an AI ref that is one of the player's companions.
/// </summary>
public class CompanionRef : MonoBehaviour
{
    [SerializeField]
    private CompanionType m_companionType;

    [SerializeField]
    private float m_cooldown;

    [SerializeField]
    private int m_healthBarSortPriority;

    [SerializeField]
    private bool m_hideCompanionIndicators;

    public CompanionType CompanionType { get { return m_companionType; } }

    /// <summary>
    /// The companion ability's cooldown, shown in its trait text.
    /// </summary>
    public float Cooldown { get { return m_cooldown; } }

    /// <summary>
    /// Health bars are ordered by this value in the combat HUD.
    /// </summary>
    public int HealthBarSortPriority { get { return m_healthBarSortPriority; } }

    public bool HideCompanionIndicators { get { return m_hideCompanionIndicators; } }
}
