/*
 * Shield equipment that, on Start, copies its serialized blocked-damage multiplier into its
 * controller's BlockedDamageMultiplier base value when a controller exists. The nested Data pairs
 * an equipment card with a ShieldRef and loads the shield prefab through that ref.
 */
using UnityEngine;

public class Shield : DefenceEquipment
{
    [System.Serializable]
    public class Data
    {
        public EquipmentCard Card;
        public ShieldRef Prefab;

        public Shield Load()
        {
            return Prefab.ResolveEquipmentPrefab() as Shield;
        }

        /// <summary>
        /// Two entries match when they hold the same ShieldRef. A null other entry gives false.
        /// </summary>
        public bool ComparePrefab(Data a_other)
        {
            return null != a_other && Prefab == a_other.Prefab;
        }
    }

    [SerializeField] private CombatSourceInfo m_combatSourceInfo;
    [SerializeField] private float m_blockedDamageMultiplier = 0.5f;

    public ShieldRef Ref { get { return base.Ref as ShieldRef; } }
    public float BlockedDamageMultiplier { get { return m_blockedDamageMultiplier; } }
    public CombatSourceInfo CombatSourceInfo { get { return m_combatSourceInfo; } }

    protected override void Start()
    {
        base.Start();

        var controller = Controller;
        if (null != controller)
        {
            controller.BlockedDamageMultiplier.BaseValue = m_blockedDamageMultiplier;
        }
    }
}
