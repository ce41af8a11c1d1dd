/*
 * Weapon equipment that, on Start, maps its card's speed into the attack-speed range for its
 * handedness and sets its controller's damage and speed base values. Each frame it watches its
 * Ability's CanUse and mirrors any change into the model animator's AbilityCharged flag. The
 * nested Data loads the weapon prefab through a WeaponRef.
 */
using UnityEngine;

public class Weapon : Equipment
{
    [System.Serializable]
	public class Data
    {
		public EquipmentCard Card;
		public WeaponRef Prefab;

		public Weapon Load()
        {
			return Prefab.ResolveEquipmentPrefab() as Weapon;
		}

		public bool ComparePrefab(Data a_other)
        {
			return null != a_other && Prefab == a_other.Prefab;
		}
	}

	[SerializeField] private UITexture m_hudTexturePrefab;
	[SerializeField] private CombatSourceInfo m_combatSourceInfo;
	private Ability m_ability;
	private bool m_abilityCharged = false;

	public WeaponRef Ref { get { return base.Ref as WeaponRef; } }
	public CombatSourceInfo CombatSourceInfo { get { return m_combatSourceInfo; } }
	public UITexture HudTexturePrefab { get { return m_hudTexturePrefab; } }
	public Ability Ability { get { return m_ability; } }

    protected override void Start()
    {
        base.Start();

		// May be null, in which case Update does nothing.
		m_ability = GetComponent<Ability>();

        var controller = Controller;
        if (null != controller)
        {
			WeaponProperties weaponProperties = CombatManager.Instance.GetWeaponProperties(Ref.Handedness);

			float desiredSpeed = Card.WeaponSpeed;
			// The card speed is placed within WeaponSpeedRange as a value from 0 to 1, then mapped
			// into AttackSpeedRange. Example: range (1, 5) and speed 3 give 0.5, and an attack
			// range of (0.8, 1.2) turns that into 1.0.
			float normalized = Mathf.Clamp01(Mathf.InverseLerp(weaponProperties.WeaponSpeedRange.x, weaponProperties.WeaponSpeedRange.y, desiredSpeed));
			float adjustedSpeed = Mathf.Lerp(weaponProperties.AttackSpeedRange.x, weaponProperties.AttackSpeedRange.y, normalized);

			// Card damage is divided by the player's multiplier. Example: damage 10 with
			// multiplier 2 gives a base value of 5.
			controller.AttackDamage.BaseValue = Card.WeaponDamage / Player.Instance.WeaponDamageMultiplier;
			controller.AttackSpeed.BaseValue = adjustedSpeed;
        }
    }

    private void Update()
    {
		if (null != m_ability)
        {
			var canUse = m_ability.CanUse;
			// The animator is only touched when CanUse changes. Because m_abilityCharged starts
			// false, an ability that is already usable sets the flag on the first Update.
			if (canUse != m_abilityCharged)
            {
				m_abilityCharged = canUse;

				var model = Model;
				if (null != model && null != model.Animator)
                {
					model.Animator.SetBool("AbilityCharged", m_abilityCharged);
                }
            }
        }
    }

}
