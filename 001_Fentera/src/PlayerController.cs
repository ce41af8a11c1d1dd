/*
 * Controls the player as a singleton: Awake sets it and builds the model from customisation data,
 * and the combat prefab is chosen by trap level and weapon handedness. Each Update scans
 * CombatManager's non-player projectiles and projectile owners for the soonest predicted hit and
 * marks it for reflect or avoid, adding a warning indicator. UpdateWarnings then shows the top
 * indicator from a list ordered by level and then priority, firing its start and stop effects.
 * Damage taken resets the current attack, and unblocked hits on AI raise the combo counter.
 * Defences cut damage in whole points and carry the remainder to the next hit.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using Fentera.UI;
using UnityEngine;

public class PlayerController : Controller 
{
	#region Nested Classes

	/// <summary>
	/// HitBy applies the first entry whose HitIds holds the hit's id, and only if its Duration is
	/// positive.
	/// </summary>
	[Serializable]
	public class CameraVignetteHitConfig
	{ 
		public CameraVignetteConfig Config;
		public string[] HitIds;
	}
	
	/// <summary>
	/// One warning that can be shown on the player. AddWarningIndicator ranks by Level first and
	/// Priority second, and UpdateWarnings triggers StartEffect and StopEffect by name on the
	/// model.
	/// </summary>
	[Serializable]
	public class WarningIndicator
	{
		/// <summary>
		/// Order matters: AddWarningIndicator compares levels with &gt;, so Affected outranks
		/// Warning, which outranks None.
		/// </summary>
		public enum WarningLevel
		{
			None,
			Warning,
			Affected
		}
		
		public WarningLevel Level;
		public int Priority;
		public string StartEffect;
		public string StopEffect;
		
		public WarningIndicator(WarningLevel a_level, int a_priority, string a_startEffect, string a_stopEffect)
		{
			Level = a_level;
			Priority = a_priority;
			StartEffect = a_startEffect;
			StopEffect = a_stopEffect;
		}
	}

	#endregion
	
	public delegate void AbilityUseDelegate(Ability a_ability, Targetable a_target);
	public delegate void CounterDelegate(ICombatEffectContainer a_container, Targetable a_target);
	public delegate void ReflectDelegate(ICombatEffectContainer a_container, Targetable a_target);
	public delegate void CompanionDelegate(Targetable a_target);

	#region Static Variables
	
	/// <summary>
	/// Awake sets this and OnDestroy clears it, so it is null before the player wakes and after it
	/// is destroyed.
	/// </summary>
	public static PlayerController Instance { get { return m_instance; } }

	private static PlayerController m_instance;

	#endregion
	
	#region Inspector Variables

	[SerializeField]
	private GameObject m_trapTorchPrefab;
	
	[SerializeField]
	private Inventory m_inventory;
	[SerializeField]
	private Modifiers m_modifiers;
	[SerializeField]
	private Utilities m_utilities;

	[SerializeField]
	private CameraVignetteHitConfig[] m_cameraVignetteHitConfigs;

	[SerializeField]
	private PlayerCombat m_combatPrefab;
	[SerializeField]
	private PlayerCombat m_combatPrefabTwoHanded;
	[SerializeField]
	private PlayerCombat m_combatPrefabDualWielding;
	
	[SerializeField]
	private CombatSourceInfo m_combatSourceTertiary;

	[SerializeField]
	private float m_projectileReflectTime = 1.0f;
	[SerializeField]
	private float m_projectileAvoidTime = 1.0f;

	[SerializeField]
	private int m_maximumDefences = 75;
	
	#endregion

	#region Member Variables
	
	public int DisableWeaponAbility; // A counter. So we count instances of wanting to disable weapons, so after a yello switch is used the weapons remain disabled until another is pressed regardless of state.
	public int DisableArtifactAbility;
	public int FreeArtifactAbility;
	
	public ModifiableFloat EquipmentSuitIncomingPostitive = -0.1f;
	public ModifiableFloat EquipmentSuitIncomingNegative = 0.1f;
	public ModifiableFloat EquipmentSuitOutgoingPostitive = 0.1f;
	public ModifiableFloat EquipmentSuitOutgoingNegative = -0.1f;

	public ModifiableFloat ProjectileReflectDamageMultiplier = 2.0f;

	public ModifiableFloat SnareStruggleStrengthMultiplier = 1.0f;
	
	private Controller.SimpleDelegate m_onLateUpdate;
	private AbilityUseDelegate m_onAbilityUse;
	private CounterDelegate m_onCountered;
	private ReflectDelegate m_onReflected;
	private CompanionDelegate m_onCompanionAbility;
	private CompanionDelegate m_onCompanionRevive;
	
	private PlayerCombat m_combat;

	[NonSerialized]
	public bool Riposte;
	[NonSerialized]
	public Targetable RiposteTarget;
	[NonSerialized]
	public PlayerCombatAttack RiposteAttack;

	/// <summary>
	/// Each reflect pair and each avoid pair has at most one non-null member, because
	/// UpdateReflectAndAvoid picks the soonest threat as either a proxy projectile or an owner.
	/// </summary>
	private CombatProxyProjectile m_projectileToReflect;
	private ICombatProjectileOwner m_projectileOwnerToReflect;
	private CombatProxyProjectile m_projectileToAvoid;
	private ICombatProjectileOwner m_projectileOwnerToAvoid;
	
	/// <summary>
	/// Groups of indicators. Each inner list holds a single Level, and the outer list runs from the
	/// highest level to the lowest. Each inner list runs from the highest Priority to the lowest,
	/// so element [0][0] is the one shown.
	/// </summary>
	private List<List<WarningIndicator>> m_warningIndicators = new List<List<WarningIndicator>>();
	/// <summary>
	/// Both are fixed instances that are added and removed by reference. At the same Warning level,
	/// reflect (priority 1) sorts ahead of avoid (priority 0).
	/// </summary>
	private WarningIndicator m_reflectWarning = new WarningIndicator(WarningIndicator.WarningLevel.Warning, 1, "reflect_start", "reflect_stop");
	private WarningIndicator m_projectileAvoidWarning = new WarningIndicator(WarningIndicator.WarningLevel.Warning, 0, "ranged_uncounterable_start", "ranged_uncounterable_stop");
	
	private Transform m_cameraCombatOverlay;
	private Vector3 m_lastCameraCombatBlur;
	private Vector3 m_cameraCombatBlurVelocity;
	private float m_cameraCombatFOVVelocity;
	
	private float m_lastFollowNoseTime = -100;

	private Vector3 m_lastStrafeForwardDirection = Vector3.zero;

	/// <summary>
	/// Holds the hundredths of damage reduction that ApplyDefences has not yet taken off.
	/// Fractional reductions therefore add up across hits instead of being dropped.
	/// </summary>
	private int m_damageReductionRemainder;

	private GameObject m_trapTorch;
	private WarningIndicator m_currentWarning;

	#endregion

	#region Properties

	public Handedness WeaponHandedness
	{
		get
		{
			return m_inventory.InventoryData.Weapon.Prefab.Handedness;
		}
	}
	
	public override CreatureType CreatureType
	{
		get { return CreatureType.Player; }
	}
	
	public Inventory Inventory
	{
		get { return m_inventory; }
	}
	
	public Modifiers Modifiers
	{
		get { return m_modifiers; }
	}
	
	public Utilities Utilities
	{
		get { return m_utilities; }
	}

	public PlayerCombat Combat
	{
		get { return m_combat; }
	}

	public SimpleDelegate OnLateUpdate
	{
		get { return m_onLateUpdate; }
		set { m_onLateUpdate = value; }
	}

	public AbilityUseDelegate OnAbilityUse
	{
		get { return m_onAbilityUse; }
		set { m_onAbilityUse = value; }
	}

	public CounterDelegate OnCountered
	{
		get { return m_onCountered; }
		set { m_onCountered = value; }
	}

	public ReflectDelegate OnReflected
	{
		get { return m_onReflected; }
		set { m_onReflected = value; }
	}

	public CompanionDelegate OnCompanionAbility
	{
		get { return m_onCompanionAbility; }
		set { m_onCompanionAbility = value; }
	}

	public CompanionDelegate OnCompanionRevive
	{
		get { return m_onCompanionRevive; }
		set { m_onCompanionRevive = value; }
	}

	public CombatProxyProjectile ProjectileToReflect
	{
		get { return m_projectileToReflect; }
	}
	
	public ICombatProjectileOwner ProjectileOwnerToReflect
	{
		get { return m_projectileOwnerToReflect; }
	}

	public float LastFollowNoseTime
	{
		get { return m_lastFollowNoseTime; }
		set { m_lastFollowNoseTime = value; }
	}

	public Vector3 LastStrafeForwardDirection
	{
		get { return m_lastStrafeForwardDirection; }
		set { m_lastStrafeForwardDirection = value; }
	}

	/// <summary>
	/// Uses the shield's combat source when a shield is equipped, otherwise falls back to the
	/// weapon's.
	/// </summary>
	private CombatSourceInfo CombatSourceSecondary
	{
		get
		{
			return m_inventory.Shield == null ? m_inventory.Weapon.CombatSourceInfo : m_inventory.Shield.CombatSourceInfo;
		}
	}
	
	/// <summary>
	/// Trap levels always get the base prefab whatever the weapon. Otherwise it maps handedness
	/// like GetPlayerCombatPrefab, and any unlisted handedness also gets the base prefab.
	/// </summary>
	private PlayerCombat PlayerCombatPrefab
	{
		get
		{
			if( LevelManager.Instance.CurrentLevel.IsTrapLevel )
			{
				return m_combatPrefab;
			}
			
			var weapon = m_inventory.InventoryData.Weapon.Prefab;
			switch(weapon.Handedness)
			{
				case Handedness.TwoHanded:
					return m_combatPrefabTwoHanded;
				case Handedness.DualWielding:
					return m_combatPrefabDualWielding;
				case Handedness.OneHanded:
				case Handedness.Shield:
					return m_combatPrefab;
			}
			return m_combatPrefab;
		}
	}

	public PlayerCombat GetPlayerCombatPrefab(Handedness a_handedness)
	{
		switch(a_handedness)
		{
			case Handedness.TwoHanded:
				return m_combatPrefabTwoHanded;
			case Handedness.DualWielding:
				return m_combatPrefabDualWielding;
			case Handedness.OneHanded:
			case Handedness.Shield:
				return m_combatPrefab;
		}
		return m_combatPrefab;
	}

	public float ProjectileReflectTime
	{
		get { return m_projectileReflectTime; }
	}

	#endregion

	#region Unity Functions

	/// <summary>
	/// Instance and the gender set's model and effect set are assigned before base.Awake runs. The
	/// damage subscription made here is undone in OnDestroy.
	/// </summary>
	protected override void Awake()
	{
		m_instance = this;

		PlayerGenderSet genderSet = Player.Instance.Customisation.GenderSet;
		ModelPrefab = genderSet.ModelPrefab;
		OverrideBaseEffectSet = genderSet.EffectSet;

		var destroyable = GetComponent<Destroyable>();
		destroyable.OnDamaged += OnDamageTaken;

		base.Awake();
	}

	/// <summary>
	/// Any damage taken cancels the attack in progress, once a combat object exists.
	/// </summary>
	private void OnDamageTaken(Destroyable a_destroyable, Destroyable.Damage a_damage)
	{
		if (m_combat != null)
		{
			m_combat.ResetAttack();
		}
	}

	/// <summary>
	/// Until this or ReplacePlayerCombat runs, Combat is null, and the reflect check in Update or
	/// the combo count in Hit would throw when reached.
	/// </summary>
	public void InitPlayerCombat()
	{
		m_combat = PlayerCombat.Create(PlayerCombatPrefab, transform);
	}
	
	/// <summary>
	/// The previous combat object is destroyed, and the caller's instance becomes the one this
	/// controller owns.
	/// </summary>
	public void ReplacePlayerCombat(PlayerCombat a_playerCombat)
	{
		if(m_combat != null)
		{
			ObjectUtils.Destroy(m_combat);
		}

		m_combat = a_playerCombat;
	}

	protected override void OnDestroy() 
	{
		var destroyable = GetComponent<Destroyable>();
		destroyable.OnDamaged -= OnDamageTaken;
		
		m_instance = null;
		if(m_trapTorch != null)
		{
			ObjectUtils.Destroy(m_trapTorch);
			m_trapTorch = null;
		}
		base.OnDestroy();
	}
	
	/// <summary>
	/// Reflect and avoid run before UpdateWarnings, so an indicator added this frame is shown this
	/// frame.
	/// </summary>
	protected override void Update() 
	{
		base.Update();

		UpdateReflectAndAvoid();
		UpdateWarnings();
	}

	private void LateUpdate()
	{
		if (m_onLateUpdate != null)
		{
			m_onLateUpdate(this);
		}
	}

	#endregion

	#region Update Functions

	/// <summary>
	/// Finds the enemy projectile or projectile owner predicted to hit soonest. If it is
	/// reflectable and Combat has Reflect or Defend above zero, it becomes the reflect target once
	/// within m_projectileReflectTime. Otherwise it becomes the avoid target once within
	/// m_projectileAvoidTime. Any state that no longer applies is cleared along with its warning.
	/// </summary>
	private void UpdateReflectAndAvoid()
	{
		CombatProxyProjectile reflectProj = null;
		ICombatProjectileOwner reflectOwner = null;
		float soonest = float.MaxValue;

		var projectiles = CombatManager.Instance.Projectiles;
		var owners = CombatManager.Instance.ProjectileOwners;

		for (int i = 0; i < projectiles.Count; i++)
		{
			CombatProxyProjectile proj = projectiles[i];
			if (proj.Effect.Source.Team == TeamType.Player)
			{
				continue;
			}

			// A null result means no predicted hit on this player.
			float? time = proj.TestForFutureHit(Targetable);
			if (time != null && time.Value < soonest)
			{
				reflectProj = proj;
				// Clearing the owner keeps the choice to one kind, since the second loop competes
				// against the same soonest time.
				reflectOwner = null;
				soonest = time.Value;
			}
		}

		for (int i = 0; i < owners.Count; i++)
		{
			ICombatProjectileOwner owner = owners[i];
			if (owner.Team == TeamType.Player)
			{
				continue;
			}

			float? time = owner.TestForFutureHit(Targetable, false);
			if (time != null && time.Value < soonest)
			{
				reflectProj = null;
				reflectOwner = owner;
				soonest = time.Value;
			}
		}

		// Show warnings
		bool projectileIncoming = (reflectProj != null || reflectOwner != null);
		if (projectileIncoming)
		{
			// Check to reflect first
			bool canReflect = reflectProj != null && reflectProj.CanReflect
							  || reflectOwner != null && reflectOwner.CanReflect;
			// A reflectable projectile without Reflect or Defend falls to the avoid branch. A
			// reflectable one that can be reflected but is further than m_projectileReflectTime
			// away takes neither branch, and the code below clears both warnings.
			if (canReflect && (Combat.Reflect > 0 || Combat.Defend > 0))
			{
				// Check time to reflect
				if (soonest <= m_projectileReflectTime)
				{
					// The warning is added only when reflect starts, not on every frame the threat
					// remains.
					if (m_projectileToReflect == null && m_projectileOwnerToReflect == null)
					{
						// Incoming projectile (pot), start reflect warning
						AddWarningIndicator(m_reflectWarning);
					}

					m_projectileToReflect = reflectProj;
					m_projectileOwnerToReflect = reflectOwner;
					return;
				}
			}
			// Check time to avoid
			else if (soonest <= m_projectileAvoidTime)
			{
				// Switching to avoid first drops any reflect state and its warning.
				if (m_projectileToReflect != null || m_projectileOwnerToReflect != null)
				{
					// Reflect no longer applies, stop reflect warning
					RemoveWarningIndicator(m_reflectWarning);
					m_projectileToReflect = null;
					m_projectileOwnerToReflect = null;
				}

				if (m_projectileToAvoid == null && m_projectileOwnerToAvoid == null)
				{
					// Incoming, unreflectable projectile, start unavoidable warning
					AddWarningIndicator(m_projectileAvoidWarning);
				}

				m_projectileToAvoid = reflectProj;
				m_projectileOwnerToAvoid = reflectOwner;
				return;
			}
		}

		// No projectile close enough to warn about
		if (m_projectileToReflect != null || m_projectileOwnerToReflect != null)
		{
			// Incoming projectile passed, stop reflect warning
			RemoveWarningIndicator(m_reflectWarning);
			m_projectileToReflect = null;
			m_projectileOwnerToReflect = null;
		}

		// The avoid state is cleared the same way once nothing qualifies.
		if (m_projectileToAvoid != null || m_projectileOwnerToAvoid != null)
		{
			// Stop projectile uncounterable warning
			RemoveWarningIndicator(m_projectileAvoidWarning);
			m_projectileToAvoid = null;
			m_projectileOwnerToAvoid = null;
		}
	}

	/// <summary>
	/// Shows the head of the highest group. Effects fire only when that head changes by reference,
	/// and the old warning's stop effect runs before the new one's start effect. The Evade input
	/// hint follows the avoid warning on and off.
	/// </summary>
	private void UpdateWarnings()
	{
		WarningIndicator oldWarning = m_currentWarning;
		if (m_warningIndicators.Count > 0)
		{
			List<WarningIndicator> bestWarnings = m_warningIndicators[0];
			m_currentWarning = bestWarnings.Count > 0 ? bestWarnings[0] : null;
		}
		else
		{
			m_currentWarning = null;
		}

		if (oldWarning != m_currentWarning)
		{
			if (oldWarning != null)
			{
				EffectSet.Trigger(oldWarning.StopEffect, Model);
				
				// Stop the avoid hint if this is the avoid warning
				if (oldWarning == m_projectileAvoidWarning)
				{
					InputHintsUI.StopHint(InputHintsUI.HintType.Evade);
				}
			}
			if (m_currentWarning != null)
			{
				EffectSet.Trigger(m_currentWarning.StartEffect, Model);
				
				// Start the avoid hint if this is the avoid warning
				if (m_currentWarning == m_projectileAvoidWarning)
				{
					DoUIHint(InputHintsUI.HintType.Evade);
				}
			}
		}
	}
	
	/// <summary>
	/// Does nothing without a model. The hint is placed at the model's "parry" attach node and
	/// oriented by the model's transform.
	/// </summary>
	private void DoUIHint(InputHintsUI.HintType a_hintType)
	{
		Model model = Model;
		if(model == null)
		{
			return;
		}
		
		Transform hintPos = model.FindAttachNode("parry");
		Transform hintRot = model.transform;
		
		InputHintsUI.Hint(a_hintType, hintPos, hintRot, 3.0f);
	}

	#endregion

	#region Public Functions
	/// <summary>
	/// Finds the first group whose level is not above the indicator's. It opens a new group in
	/// front of a lower level, or inserts into a matching group before the first entry of equal or
	/// lower priority, so the newest of equal priority goes first. Example: [[Affected],[reflect
	/// p1]] plus avoid (Warning, p0) gives [[Affected],[reflect, avoid]]. Adding the same instance
	/// twice stores it twice.
	/// </summary>
	public void AddWarningIndicator(WarningIndicator indicator)
	{
		for (int i = 0; i < m_warningIndicators.Count; i++)
		{
			List<WarningIndicator> priorityLevel = m_warningIndicators[i];
			if (indicator.Level > priorityLevel[0].Level)
			{
				// Higher warning level, add at front
				m_warningIndicators.Insert(i, new List<WarningIndicator>());
				m_warningIndicators[i].Add(indicator);
				return;
			}
			
			if (indicator.Level == priorityLevel[0].Level)
			{ 
				// Same warning level, add at end
				for (int j = 0; j < priorityLevel.Count; j++)
				{
					if (indicator.Priority >= priorityLevel[j].Priority)
					{
						priorityLevel.Insert(j, indicator);
						return;
					}
				}
				
				priorityLevel.Add(indicator);
				return;
			}
		}
		
		// Lower warning level, add at back
		m_warningIndicators.Add(new List<WarningIndicator>());
		m_warningIndicators[m_warningIndicators.Count - 1].Add(indicator);
	}

	/// <summary>
	/// Removes every copy of the instance from each group. A group left empty is dropped and the
	/// scan stops; otherwise the scan continues.
	/// </summary>
	public void RemoveWarningIndicator(WarningIndicator indicator)
	{
		for (int i = 0; i < m_warningIndicators.Count; i++)
		{
			if (m_warningIndicators[i].RemoveAll(w => w == indicator) > 0)
			{
				if (m_warningIndicators[i].Count == 0)
				{
					m_warningIndicators.Remove(m_warningIndicators[i]);
					return;
				}
			}
		}
	}

	/// <summary>
	/// After the base model exists, this adds the ethnicity head and eye material and picks the
	/// trap-level or normal animator controller. It then attaches style prefabs and folds their
	/// renderers into the helm skin group. On trap levels it also adds a torch at the weapon node.
	/// </summary>
	public override void InitModel()
	{
		base.InitModel();
		
		bool trapLevel = LevelManager.Instance.CurrentLevel.IsTrapLevel;

		Model model = Model;
		if (model == null)
		{
			return;
		}

		PlayerEthnicitySet ethnicitySet = Player.Instance.Customisation.EthnicitySet;
		if (ethnicitySet.HeadModelPrefab != null)
		{
			Model.Create(ethnicitySet.HeadModelPrefab, model.transform, this);
		}

		if (ethnicitySet.EyeMaterial != null)
		{
			var eyes = model.FindMultiAttachNode("eyes");
			foreach (var eye in eyes)
			{
				var renderer = eye.GetComponent<Renderer>();
				renderer.sharedMaterial = ethnicitySet.EyeMaterial;
			}
		}

		Animator animator = model.Animator;
		if (animator != null)
		{
			animator.runtimeAnimatorController = trapLevel
				? Player.Instance.Customisation.TrapLevelAnimatorController
				: Player.Instance.Customisation.AnimatorController;
		}

		PlayerSkin skin = model.gameObject.GetComponent<PlayerSkin>();
		
		// Starts from the existing helm renderers so the attachments are appended to them rather
		// than replacing them.
		List<Renderer> helmRenderers = new List<Renderer>(skin.HelmSkinGroup.Renderers);
		
		Model.PrefabAttach[] playerStyles = Player.Instance.Customisation.StyleSet.m_playerStyles;
		for (int i = 0; i < playerStyles.Length; i++)
		{
			Model.PrefabAttach prefab = playerStyles[i];
			if (prefab.m_prefab != null)
			{
				//make it a child of the helmskin parent (head) or attach node
				Transform attachTo = skin.HelmSkinGroup.Parent == null ? model.FindAttachNode(prefab.m_attachTo) : skin.HelmSkinGroup.Parent;
				prefab.Instance = ObjectUtils.Instantiate(prefab.m_prefab, attachTo, false);
				Model combatModel = prefab.Instance.GetComponent<Model>();
				// Check and init as model
				if (combatModel != null)
				{
					combatModel.Init(this);
					helmRenderers.AddRange(prefab.Instance.GetComponentsInChildren<Renderer>());
				}
				else
				{
					//init as dynamic bone
					DynamicBone db = prefab.Instance.GetComponent<DynamicBone>();
					// A dynamic bone only collides with the player's colliders whose layer matches
					// the style's m_dynamicBoneLayer.
					if (db)
					{
						DynamicBoneCollider[] colliders = gameObject.GetComponentsInChildren<DynamicBoneCollider>();
						db.m_Colliders = colliders.Where(c => c.m_layer == prefab.m_dynamicBoneLayer).ToList();
					}
		
					helmRenderers.AddRange(prefab.Instance.GetComponentsInChildren<Renderer>());
				}
			}
		}

		skin.HelmSkinGroup.Renderers = helmRenderers.ToArray();

		if (trapLevel)
		{
			// After parenting to the weapon node, the torch's local position and rotation are
			// zeroed so it sits exactly on that node.
			m_trapTorch = ObjectUtils.Instantiate(m_trapTorchPrefab, model.FindAttachNode("weapon").transform, true);
			m_trapTorch.transform.localPosition = Vector3.zero;
			m_trapTorch.transform.localRotation = Quaternion.identity;
		}
	}

	public override CombatSourceInfo GetCombatSourceInfo(CombatSource a_combatSource)
	{
		switch (a_combatSource)
		{
			case CombatSource.Primary:
				return m_inventory.Weapon.CombatSourceInfo;

			case CombatSource.Secondary:
				return CombatSourceSecondary;

			case CombatSource.Tertiary:
				return m_combatSourceTertiary;
		}

		// Any source other than Primary, Secondary or Tertiary throws.
		throw new NotSupportedException();
	}

	/// <summary>
	/// The combo counter rises only for unblocked hits on an object with an AI component during
	/// level play, and only when the hit id is not "flinch" and the effect is not excluded from
	/// combo counting.
	/// </summary>
	public override void Hit(Hit a_hit)
	{
		var counterHit = a_hit.Id != "flinch" && !a_hit.Effect.IgnoreForComboCounter;

		var enemyControllerHit = a_hit.Target != null && a_hit.Target.GetComponent<AI>() != null;
		
		if (!a_hit.Blocked && a_hit.Target != null && enemyControllerHit && Game.Instance.ActiveGameState is GameState_Level_Play)
		{
			if (counterHit)
			{ 
				m_combat.ComboCounter += 1;
			}
		}
		base.Hit(a_hit);
	}

	/// <summary>
	/// The first config whose ids match stops the search. If that config's Duration is zero, the
	/// vignette is left unchanged.
	/// </summary>
	public override void HitBy(Hit a_hit, Vector3 a_direction)
	{
		if (!a_hit.Blocked)
		{
			for (int i = 0; i < m_cameraVignetteHitConfigs.Length; ++i)
			{
				CameraVignetteHitConfig config = m_cameraVignetteHitConfigs[i];
				if (config.HitIds.Any(id => id == a_hit.Id))
				{
					if (config.Config.Duration > 0)
					{
						var cameraVignette = Fentera.Cameras.PlayerCamera.Instance.GetComponent<CameraVignette>();
						cameraVignette.SetConfig(config.Config);
					}
					break;
				}
			}
		}

		base.HitBy(a_hit, a_direction);
	}

	public void Countered(ICombatEffectContainer a_container, Targetable a_target)
	{
		if (m_onCountered != null)
		{
			m_onCountered(a_container, a_target);
		}
	}

	public void Reflected(ICombatEffectContainer a_container, Targetable a_target)
	{
		if (m_onReflected != null)
		{
			m_onReflected(a_container, a_target);
		}
	}

	public override float CalculateAttackDamage()
	{
		return base.CalculateAttackDamage() * Player.Instance.WeaponDamageMultiplier;
	}

	/// <summary>
	/// Defence is floored, then clamped to 0..m_maximumDefences, and acts as a percentage with the
	/// remainder carried forward. Example: damage 37 and defence 30 give 1110, so 11 is taken off
	/// and 26 returned, with remainder 10. The same hit again gives 1120, again 11 off, with
	/// remainder 20.
	/// </summary>
	public override float ApplyDefences(float a_damage)
	{
		int rawDefences = Mathf.FloorToInt(Player.Instance.DefenceTotal.Get());
		int defence = Mathf.Clamp(rawDefences, 0, m_maximumDefences);

		int damageCalc = Mathf.RoundToInt(a_damage * defence) + m_damageReductionRemainder;
		int damageReduction = damageCalc / 100;
		m_damageReductionRemainder = damageCalc - damageReduction * 100;
		return a_damage - damageReduction;
	}
	#endregion
}
