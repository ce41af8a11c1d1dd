using UnityEngine;

/// <summary>
/// The shared strings of traits and trait resources. Card and trait libraries nest it, so trait
/// texts resolve wherever they are shown.
/// </summary>
public class TraitStringLibrary : StringLibrary
{
    private static TraitStringLibrary m_instance;

    [SerializeField]
    private StringLink m_cooldownString = new StringLink();

    [SerializeField]
    private StringLink m_abilityRequirementString = new StringLink();

    public static TraitStringLibrary Instance { get { return m_instance; } }

    /// <summary>
    /// The requirement text of cooldown resources; takes the cooldown as its parameter.
    /// </summary>
    public IStringLibraryReader CooldownString { get { return m_cooldownString; } }

    /// <summary>
    /// The requirement text of ability resources; takes the attack and counter target as its
    /// parameter.
    /// </summary>
    public IStringLibraryReader AbilityRequirementString { get { return m_abilityRequirementString; } }

    public override void Awake()
    {
        m_instance = this;
        base.Awake();
    }

    protected override void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
        base.OnDestroy();
    }
}
