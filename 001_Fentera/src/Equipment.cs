using UnityEngine;

/// <summary>
/// A piece of equipment the player carries in combat. It is instantiated under the inventory and
/// given its card and ref there; on Start it puts its model on the controller's attach node.
/// </summary>
public class Equipment : MonoBehaviour
{
    public enum EquipmentType
    {
        Weapon,
        Shield,
        Armour,
        Helm,
        Gloves,
        Ring,
        Artifact
    }

    [SerializeField]
    private Model m_modelPrefab;

    [SerializeField]
    private string m_attachNode;

    [SerializeField]
    private EffectSet m_effectSet;

    private EquipmentCard m_card;
    private EquipmentRef m_ref;
    private Model m_model;
    private Controller m_controller;

    public EquipmentCard Card
    {
        get { return m_card; }
        set { m_card = value; }
    }

    public EquipmentRef Ref
    {
        get { return m_ref; }
    }

    public Model ModelPrefab
    {
        get { return m_modelPrefab; }
    }

    /// <summary>
    /// The model created on Start; null before then or without a model prefab.
    /// </summary>
    public Model Model
    {
        get { return m_model; }
    }

    public EffectSet EffectSet
    {
        get { return m_effectSet; }
    }

    /// <summary>
    /// The controller this equipment sits under, if any.
    /// </summary>
    public Controller Controller
    {
        get
        {
            if (m_controller == null)
            {
                m_controller = GetComponentInParent<Controller>();
            }
            return m_controller;
        }
    }

    /// <summary>
    /// The equipment card behind a combat effect: the card of the equipment the effect sits under.
    /// </summary>
    public static EquipmentCard GetCard(CombatEffect a_effect)
    {
        if (a_effect == null)
        {
            return null;
        }
        Equipment equipment = a_effect.GetComponentInParent<Equipment>();
        return equipment != null ? equipment.Card : null;
    }

    public void SetRef(EquipmentRef a_ref)
    {
        m_ref = a_ref;
    }

    protected virtual void Start()
    {
        if (m_modelPrefab == null)
        {
            return;
        }

        Transform parent = transform;
        Controller controller = Controller;
        if (controller != null && controller.Model != null && !string.IsNullOrEmpty(m_attachNode))
        {
            Transform node = controller.Model.FindAttachNode(m_attachNode);
            if (node != null)
            {
                parent = node;
            }
        }
        m_model = Model.Create(m_modelPrefab, parent, controller);
    }

    protected virtual void OnDestroy()
    {
        if (m_model != null)
        {
            Destroy(m_model.gameObject);
            m_model = null;
        }
    }
}
