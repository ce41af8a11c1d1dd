using UnityEngine;

/// <summary>
/// The strings fortune cards are described with: their subtitles, the titles their tasks give
/// them for each stat, and the wording of the operation on the stat.
/// </summary>
public class FortuneStringLibrary : StringLibrary
{
    private static FortuneStringLibrary m_instance;

    [SerializeField]
    private StringLink m_gain = new StringLink();

    [SerializeField]
    private StringLink m_pain = new StringLink();

    [SerializeField]
    private StringLink m_equipmentGain = new StringLink();

    [SerializeField]
    private StringLink m_foodGain = new StringLink();

    [SerializeField]
    private StringLink m_foodPain = new StringLink();

    [SerializeField]
    private StringLink m_goldGain = new StringLink();

    [SerializeField]
    private StringLink m_goldPain = new StringLink();

    [SerializeField]
    private StringLink m_healthGain = new StringLink();

    [SerializeField]
    private StringLink m_healthPain = new StringLink();

    [SerializeField]
    private StringLink m_maxHealthGain = new StringLink();

    [SerializeField]
    private StringLink m_maxHealthPain = new StringLink();

    [SerializeField]
    private StringLink m_operationAdd = new StringLink();

    [SerializeField]
    private StringLink m_operationSubtract = new StringLink();

    [SerializeField]
    private StringLink m_operationAddRatio = new StringLink();

    [SerializeField]
    private StringLink m_operationSubtractRatio = new StringLink();

    public static FortuneStringLibrary Instance { get { return m_instance; } }

    /// <summary>
    /// The subtitle of gain fortune cards.
    /// </summary>
    public IStringLibraryReader Gain { get { return m_gain; } }

    /// <summary>
    /// The subtitle of pain fortune cards.
    /// </summary>
    public IStringLibraryReader Pain { get { return m_pain; } }

    /// <summary>
    /// The title of gain cards that give equipment.
    /// </summary>
    public IStringLibraryReader EquipmentGain { get { return m_equipmentGain; } }

    public IStringLibraryReader FoodGain { get { return m_foodGain; } }

    public IStringLibraryReader FoodPain { get { return m_foodPain; } }

    public IStringLibraryReader GoldGain { get { return m_goldGain; } }

    public IStringLibraryReader GoldPain { get { return m_goldPain; } }

    public IStringLibraryReader HealthGain { get { return m_healthGain; } }

    public IStringLibraryReader HealthPain { get { return m_healthPain; } }

    public IStringLibraryReader MaxHealthGain { get { return m_maxHealthGain; } }

    public IStringLibraryReader MaxHealthPain { get { return m_maxHealthPain; } }

    /// <summary>
    /// Description of a fortune that adds to a stat; takes the amount and the stat.
    /// </summary>
    public IStringLibraryReader OperationAdd { get { return m_operationAdd; } }

    /// <summary>
    /// Description of a fortune that takes from a stat; takes the amount and the stat.
    /// </summary>
    public IStringLibraryReader OperationSubtract { get { return m_operationSubtract; } }

    /// <summary>
    /// Description of a fortune that raises a stat by a part of it; takes the percentage and the
    /// stat.
    /// </summary>
    public IStringLibraryReader OperationAddRatio { get { return m_operationAddRatio; } }

    /// <summary>
    /// Description of a fortune that lowers a stat by a part of it; takes the percentage and the
    /// stat.
    /// </summary>
    public IStringLibraryReader OperationSubtractRatio { get { return m_operationSubtractRatio; } }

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
