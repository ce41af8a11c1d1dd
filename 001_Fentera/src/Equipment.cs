using System.Collections.Generic;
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

    /// <summary>
    /// The controller's attach nodes a model is put on, one model each (two for a pair of
    /// weapons); with none, one model sits on the equipment itself.
    /// </summary>
    [SerializeField]
    private string[] m_attachNodes = new string[0];

    [SerializeField]
    private EffectSet m_effectSet;

    private EquipmentCard m_card;
    private EquipmentRef m_ref;
    private List<Model> m_models = new List<Model>();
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
    /// The first model created on Start; null before then or without a model prefab.
    /// </summary>
    public Model Model
    {
        get { return m_models.Count > 0 ? m_models[0] : null; }
    }

    /// <summary>
    /// Every model created on Start, in the order of the attach nodes.
    /// </summary>
    public List<Model> AllModels
    {
        get { return m_models; }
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

        Controller controller = Controller;
        if (m_attachNodes.Length == 0 || controller == null || controller.Model == null)
        {
            m_models.Add(Model.Create(m_modelPrefab, transform, controller));
            return;
        }

        for (int i = 0; i < m_attachNodes.Length; i++)
        {
            Transform node = controller.Model.FindAttachNode(m_attachNodes[i]);
            m_models.Add(Model.Create(m_modelPrefab, node != null ? node : transform, controller));
        }
    }

    protected virtual void OnDestroy()
    {
        for (int i = 0; i < m_models.Count; i++)
        {
            if (m_models[i] != null)
            {
                Destroy(m_models[i].gameObject);
            }
        }
        m_models.Clear();
    }
}
