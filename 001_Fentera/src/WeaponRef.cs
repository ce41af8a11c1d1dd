/*
 * Serialized weapon asset reference holding damage, speed, category and handedness. It reports the
 * Weapon equipment type and the stored prefab path, and uses Damage as its ReplacementPriority.
 * Weapon.Start reads only Handedness from it, to pick speed ranges, and takes damage and speed
 * from the card instead.
 */
using Fentera;
using UnityEngine;

public class WeaponRef : EquipmentRef
{
    [SerializeField, AssetBundleLink(typeof(Weapon), "eq/weapon/{0}", true)] private string m_weapon;
    [SerializeField] private float m_damage;
    [SerializeField] private float m_speed;
    [SerializeField] private WeaponCategory m_category;
    [SerializeField] private Handedness m_handedness;

    public override Equipment.EquipmentType Type { get { return Equipment.EquipmentType.Weapon; } }
    public override string EquipmentPrefabPath { get { return m_weapon; } }
    public override float ReplacementPriority { get { return Damage; } }
    public float Damage { get { return m_damage; } }
    public float Speed { get { return m_speed; } }
    public WeaponCategory Category { get { return m_category; } }
    public Handedness Handedness { get { return m_handedness; } }
}
