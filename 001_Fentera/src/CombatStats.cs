/*
 * Records the player's combat activity for one encounter into a CombatStatsData. This covers
 * damage taken, ability uses, finishers, counters, reflects, ripostes, armour breaks, and kill and
 * hit lists by creature type. Awake registers the singleton and creates empty data. Attach then
 * hooks handlers onto the player controller, its combat components, the static Protection event
 * and CombatManager's target list, and Detatch reverses those hooks. Most handlers append a
 * creature type as an int and raise the static OnStatIncrease with the action, a card id or empty
 * string, and a creature type or -1. Save and Load pass the data out and in as a new
 * CombatStatsData built from the given one.
 */
using System;
using System.Collections.Generic;
using Fentera.Data;
using UnityEngine;

public class CombatStats : MonoBehaviour
{
	
	
	public static CombatStats Instance
	{
		get
		{
			return CombatStats.m_instance;
		}
	}

	
	
	public float PlayerTotalDamage
	{
		get
		{
			return this.m_data.PlayerTotalDamage;
		}
	}

	
	
	public int PlayerWeaponAbilityUse
	{
		get
		{
			return this.m_data.PlayerWeaponAbilityUse;
		}
	}

	
	
	public int PlayerArtifactAbilityUse
	{
		get
		{
			return this.m_data.PlayerArtifactAbilityUse;
		}
	}

	
	public int PlayerAbilityUse
	{
		get
		{
			// Sum of the two stored counters. There is no separate total field, so it follows both
			// counters automatically.
			return this.m_data.PlayerWeaponAbilityUse + this.m_data.PlayerArtifactAbilityUse;
		}
	}

	
	
	public int PlayerProneFinisherCount
	{
		get
		{
			// Each entry is one finisher hit's target creature type, so this is the number of
			// recorded finisher hits, not the number of distinct creatures.
			return this.m_data.PlayerProneFinisher.Count;
		}
	}

	
	
	public int PlayerFlurryFinisherCount
	{
		get
		{
			return this.m_data.PlayerFlurryFinisher.Count;
		}
	}

	
	
	public int PlayerCounterCount
	{
		get
		{
			return this.m_data.PlayerCounter.Count;
		}
	}

	
	
	public int PlayerReflectCount
	{
		get
		{
			return this.m_data.PlayerReflect.Count;
		}
	}

	
	
	public int EnemyAISpawned
	{
		get
		{
			return this.m_data.EnemyAISpawned;
		}
	}

	
	public int EnemyAIKilledCount
	{
		get
		{
			return this.m_data.EnemyAIKilled.Count;
		}
	}

	
	
	public int FriendlyAISpawned
	{
		get
		{
			return this.m_data.FriendlyAISpawned;
		}
	}

	
	public int FriendlyAIKilledCount
	{
		get
		{
			return this.m_data.FriendlyAIKilled.Count;
		}
	}

	
	
	public CreatureType EnemyCreatureTypes
	{
		get
		{
			// Stored as an int bit mask. OnTargetAdded ORs each enemy's creature type into it, so
			// it holds every enemy type seen in this encounter.
			return (CreatureType)this.m_data.EnemyCreatureTypes;
		}
	}

	
	
	/// <summary>
	/// Returns the list held by m_data itself, so changes made through it appear in the next Save.
	/// </summary>
	public List<int> EnemyAIKilled
	{
		get
		{
			return this.m_data.EnemyAIKilled;
		}
	}

	
	
	public List<int> PlayerRiposte
	{
		get
		{
			return this.m_data.PlayerRiposte;
		}
	}

	
	
	public List<int> PlayerProneFinisher
	{
		get
		{
			return this.m_data.PlayerProneFinisher;
		}
	}

	
	
	public List<int> PlayerFlurryFinisher
	{
		get
		{
			return this.m_data.PlayerFlurryFinisher;
		}
	}

	
	
	public List<int> PlayerBlockBash
	{
		get
		{
			return this.m_data.PlayerRiposte;
		}
	}

	
	
	public List<int> PlayerArmourBreak
	{
		get
		{
			return this.m_data.PlayerArmourBreak;
		}
	}

	
	
	public List<int> PlayerHitBy
	{
		get
		{
			return this.m_data.PlayerHitBy;
		}
	}

	
	
	public List<int> PlayerCounter
	{
		get
		{
			return this.m_data.PlayerCounter;
		}
	}

	
	
	public List<int> PlayerReflect
	{
		get
		{
			return this.m_data.PlayerReflect;
		}
	}

	
	
	/// <summary>
	/// Keyed by equipment card id. Each value lists the creature type of every target killed with
	/// that card, one entry per kill.
	/// </summary>
	public Dictionary<string, List<int>> ItemKillTally
	{
		get
		{
			return this.m_data.ItemKillTally;
		}
	}

	
	
	public Dictionary<string, List<int>> ItemHitTally
	{
		get
		{
			return this.m_data.ItemHitTally;
		}
	}

	
	/// <summary>
	/// Init runs here so the getters and handlers have data before any Load or Attach.
	/// </summary>
	private void Awake()
	{
		CombatStats.m_instance = this;
		this.Init();
	}

	
	private void OnDestroy()
	{
		// Unhooks first so the player, CombatManager and the static Protection event stop calling
		// into a destroyed component.
		this.Detatch();
		CombatStats.m_instance = null;
	}

	
	public void Init()
	{
		this.m_data = new CombatStatsData();
	}

	
	public CombatStatsData Save()
	{
		return new CombatStatsData(this.m_data);
	}

	
	public void Load(CombatStatsData a_data)
	{
		this.m_data = new CombatStatsData(a_data);
	}

	
	/// <summary>
	/// Expects PlayerController.Instance and CombatManager.Instance to exist, because neither is
	/// null-checked here.
	/// </summary>
	public void Attach()
	{
		// Removing before adding means repeated Attach calls leave one subscription per event.
		// Without it, duplicate subscriptions would stack and double every count.
		this.Detatch();
		PlayerController instance = PlayerController.Instance;
		Destroyable component = instance.GetComponent<Destroyable>();
		component.OnDamaged = (Destroyable.DamageDelegate)Delegate.Combine(component.OnDamaged, new Destroyable.DamageDelegate(this.OnPlayerDamaged));
		instance.OnHitBy = (Controller.HitDelegate)Delegate.Combine(instance.OnHitBy, new Controller.HitDelegate(this.OnPlayerHitBy));
		instance.OnHit = (Controller.HitDelegate)Delegate.Combine(instance.OnHit, new Controller.HitDelegate(this.OnPlayerHit));
		instance.OnAbilityUse = (PlayerController.AbilityUseDelegate)Delegate.Combine(instance.OnAbilityUse, new PlayerController.AbilityUseDelegate(this.OnPlayerAbilityUse));
		instance.OnReflected = (PlayerController.ReflectDelegate)Delegate.Combine(instance.OnReflected, new PlayerController.ReflectDelegate(this.OnPlayerReflect));
		instance.OnCountered = (PlayerController.CounterDelegate)Delegate.Combine(instance.OnCountered, new PlayerController.CounterDelegate(this.OnPlayerCounter));
		// Prone finishers are hooked through a subscribe method rather than a delegate field, and
		// Detatch uses the matching unsubscribe method.
		instance.Combat.Prone.SubscribeToFinishersOnHit(new PlayerCombatAttack.AttackTargetDelegate(this.OnPlayerProneFinisher));
		PlayerCombatAttack finisherAttack = instance.Combat.Flurry.FinisherAttack;
		// Both flurry finisher variants feed the same handler, so either one adds a flurry
		// finisher entry.
		finisherAttack.OnHit = (PlayerCombatAttack.AttackTargetDelegate)Delegate.Combine(finisherAttack.OnHit, new PlayerCombatAttack.AttackTargetDelegate(this.OnPlayerFlurryFinisher));
		PlayerCombatAttack finisherAttackAlt = instance.Combat.Flurry.FinisherAttackAlt;
		finisherAttackAlt.OnHit = (PlayerCombatAttack.AttackTargetDelegate)Delegate.Combine(finisherAttackAlt.OnHit, new PlayerCombatAttack.AttackTargetDelegate(this.OnPlayerFlurryFinisher));
		PlayerCombat combat = instance.Combat;
		combat.OnRiposteUsedEvent = (PlayerCombat.AttackDelegate)Delegate.Combine(combat.OnRiposteUsedEvent, new PlayerCombat.AttackDelegate(this.OnPlayerRiposte));
		PlayerCombat combat2 = instance.Combat;
		combat2.OnBlockBashEvent = (PlayerCombat.AttackDelegate)Delegate.Combine(combat2.OnBlockBashEvent, new PlayerCombat.AttackDelegate(this.OnPlayerBlockBash));
		Protection.OnProtectionBroken += this.HandleOnProtectionBroken;
		CombatManager instance2 = CombatManager.Instance;
		instance2.OnTargetAdded = (CombatManager.TargetDelegate)Delegate.Combine(instance2.OnTargetAdded, new CombatManager.TargetDelegate(this.OnTargetAdded));
		// Targets registered before Attach never raise OnTargetAdded, so they are replayed here.
		// m_attachedAI stops this replay and any later event from counting one AI twice.
		List<Targetable> targets = CombatManager.Instance.Targets;
		for (int i = 0; i < targets.Count; i++)
		{
			Targetable a_target = targets[i];
			this.OnTargetAdded(a_target);
		}
	}

	
	/// <summary>
	/// Each block is guarded because the player or CombatManager may already be gone, as when this
	/// runs from OnDestroy. Delegate.Remove on a handler that was never added leaves the delegate
	/// unchanged.
	/// </summary>
	private void Detatch()
	{
		PlayerController instance = PlayerController.Instance;
		if (instance != null)
		{
			Destroyable component = instance.GetComponent<Destroyable>();
			component.OnDamaged = (Destroyable.DamageDelegate)Delegate.Remove(component.OnDamaged, new Destroyable.DamageDelegate(this.OnPlayerDamaged));
			instance.OnHitBy = (Controller.HitDelegate)Delegate.Remove(instance.OnHitBy, new Controller.HitDelegate(this.OnPlayerHitBy));
			instance.OnHit = (Controller.HitDelegate)Delegate.Remove(instance.OnHit, new Controller.HitDelegate(this.OnPlayerHit));
			instance.OnAbilityUse = (PlayerController.AbilityUseDelegate)Delegate.Remove(instance.OnAbilityUse, new PlayerController.AbilityUseDelegate(this.OnPlayerAbilityUse));
			instance.OnReflected = (PlayerController.ReflectDelegate)Delegate.Remove(instance.OnReflected, new PlayerController.ReflectDelegate(this.OnPlayerReflect));
			instance.OnCountered = (PlayerController.CounterDelegate)Delegate.Remove(instance.OnCountered, new PlayerController.CounterDelegate(this.OnPlayerCounter));
			instance.Combat.Prone.UnSubscribeFromFinishersOnHit(new PlayerCombatAttack.AttackTargetDelegate(this.OnPlayerProneFinisher));
			PlayerCombatAttack finisherAttack = instance.Combat.Flurry.FinisherAttack;
			finisherAttack.OnHit = (PlayerCombatAttack.AttackTargetDelegate)Delegate.Remove(finisherAttack.OnHit, new PlayerCombatAttack.AttackTargetDelegate(this.OnPlayerFlurryFinisher));
			PlayerCombatAttack finisherAttackAlt = instance.Combat.Flurry.FinisherAttackAlt;
			finisherAttackAlt.OnHit = (PlayerCombatAttack.AttackTargetDelegate)Delegate.Remove(finisherAttackAlt.OnHit, new PlayerCombatAttack.AttackTargetDelegate(this.OnPlayerFlurryFinisher));
			PlayerCombat combat = instance.Combat;
			combat.OnRiposteUsedEvent = (PlayerCombat.AttackDelegate)Delegate.Remove(combat.OnRiposteUsedEvent, new PlayerCombat.AttackDelegate(this.OnPlayerRiposte));
			PlayerCombat combat2 = instance.Combat;
			combat2.OnBlockBashEvent = (PlayerCombat.AttackDelegate)Delegate.Remove(combat2.OnBlockBashEvent, new PlayerCombat.AttackDelegate(this.OnPlayerBlockBash));
		}
		// The static event is removed unconditionally, since it does not depend on either
		// singleton.
		Protection.OnProtectionBroken -= this.HandleOnProtectionBroken;
		if (CombatManager.Instance != null)
		{
			CombatManager instance2 = CombatManager.Instance;
			instance2.OnTargetAdded = (CombatManager.TargetDelegate)Delegate.Remove(instance2.OnTargetAdded, new CombatManager.TargetDelegate(this.OnTargetAdded));
		}
	}

	
	/// <summary>
	/// Ignores targets without an AIController. Otherwise it records the creature type through the
	/// PlayerBlockBash property and raises BashBlock.
	/// </summary>
	private void OnPlayerBlockBash(PlayerCombatAttack a_attack, Targetable a_target)
	{
		if (a_target != null && a_target.AIController != null)
		{
			int item = (int)a_target.AIController.CreatureType;
			this.PlayerBlockBash.Add(item);
			if (CombatStats.OnStatIncrease != null)
			{
				CombatStats.OnStatIncrease(EquipmentCard.ActionType.BashBlock, string.Empty, item);
			}
		}
	}

	
	/// <summary>
	/// Runs for every Protection broken through the static event. The creature type comes from the
	/// protection's controller.
	/// </summary>
	private void HandleOnProtectionBroken(ICombatEffectContainer a_container, Protection a_protection)
	{
		int item = (int)a_protection.Controller.CreatureType;
		this.PlayerArmourBreak.Add(item);
		if (CombatStats.OnStatIncrease != null)
		{
			CombatStats.OnStatIncrease(EquipmentCard.ActionType.ArmourBreak, string.Empty, item);
		}
	}

	
	private void OnPlayerHit(Hit a_hit)
	{
		if (a_hit.Source != null && a_hit.Target != null && a_hit.Target.AIController != null)
		{
			int targetId = (int)a_hit.Target.AIController.CreatureType;
			// The hit's effect container is walked up to its top container. If that is not a
			// MonoBehaviour, the cast yields null and UpdateTargetTally returns an empty id
			// without touching ItemHitTally. HitUsingThis is still raised, with that empty id.
			MonoBehaviour monoBehaviour = CombatUtils.GetTopContainer(a_hit.Effect.Container) as MonoBehaviour;
			string arg = this.UpdateTargetTally(targetId, monoBehaviour, ref this.m_data.ItemHitTally);
			if (CombatStats.OnStatIncrease != null)
			{
				CombatStats.OnStatIncrease(EquipmentCard.ActionType.HitUsingThis, arg, targetId);
			}
		}
	}

	
	private void OnPlayerHitBy(Hit a_hit)
	{
		// Only hits whose source is an AI are recorded. The stored type is the attacker's.
		if (a_hit.Source != null && a_hit.Source.AIController != null)
		{
			int item = (int)a_hit.Source.AIController.CreatureType;
			this.PlayerHitBy.Add(item);
			if (CombatStats.OnStatIncrease != null)
			{
				CombatStats.OnStatIncrease(EquipmentCard.ActionType.PlayerHit, string.Empty, item);
			}
		}
	}

	
	/// <summary>
	/// Hooks destroy and reanimate callbacks on the AI's Destroyable, so a kill can be added and
	/// then taken back if the creature revives.
	/// </summary>
	private void AttachAI(AI a_ai, Destroyable.DestroyDelegate a_onAIDestroyed, Destroyable.ReanimateDelegate a_onAIReanimated)
	{
		Destroyable component = a_ai.GetComponent<Destroyable>();
		component.OnDestroyed = (Destroyable.DestroyDelegate)Delegate.Combine(component.OnDestroyed, a_onAIDestroyed);
		component.OnReanimated = (Destroyable.ReanimateDelegate)Delegate.Combine(component.OnReanimated, a_onAIReanimated);
	}

	
	private void OnPlayerDamaged(Destroyable a_destroyable, Destroyable.Damage a_damage)
	{
		// Sums the raw damage amount of every OnDamaged call on the player's Destroyable.
		this.m_data.PlayerTotalDamage += a_damage.Amount;
	}

	
	private void OnPlayerAbilityUse(Ability a_ability, Targetable a_target)
	{
		// Only abilities on an Equipment component count. Equipment that is neither a Weapon nor
		// an Artifact changes nothing.
		Equipment component = a_ability.GetComponent<Equipment>();
		if (component != null)
		{
			Weapon weapon = component as Weapon;
			if (weapon != null)
			{
				this.m_data.PlayerWeaponAbilityUse++;
				if (CombatStats.OnStatIncrease != null)
				{
					// -1 fills the creature slot; the target passed in is not used for this stat.
					CombatStats.OnStatIncrease(EquipmentCard.ActionType.AbilityUse, weapon.Card.CardData.Id, -1);
				}
			}
			Artifact artifact = component as Artifact;
			if (artifact != null)
			{
				this.m_data.PlayerArtifactAbilityUse++;
				if (CombatStats.OnStatIncrease != null)
				{
					CombatStats.OnStatIncrease(EquipmentCard.ActionType.AbilityUse, artifact.Card.CardData.Id, -1);
				}
			}
		}
	}

	
	private void OnPlayerProneFinisher(PlayerCombatAttack a_attack, Targetable a_target)
	{
		if (a_target != null && a_target.AIController != null)
		{
			int item = (int)a_target.AIController.CreatureType;
			this.m_data.PlayerProneFinisher.Add(item);
			if (CombatStats.OnStatIncrease != null)
			{
				CombatStats.OnStatIncrease(EquipmentCard.ActionType.ProneFinisher, string.Empty, item);
			}
		}
	}

	
	private void OnPlayerFlurryFinisher(PlayerCombatAttack a_attack, Targetable a_target)
	{
		if (a_target != null && a_target.AIController != null)
		{
			// Records the creature type only. Unlike the prone finisher handler, it raises no
			// OnStatIncrease.
			this.m_data.PlayerFlurryFinisher.Add((int)a_target.AIController.CreatureType);
		}
	}

	
	private void OnPlayerCounter(ICombatEffectContainer a_container, Targetable a_target)
	{
		// The creature recorded is the container's source, whose effect was countered, rather than
		// a_target.
		Targetable source = a_container.Source;
		if (source != null && source.AIController != null)
		{
			int item = (int)source.AIController.CreatureType;
			this.PlayerCounter.Add(item);
			if (CombatStats.OnStatIncrease != null)
			{
				CombatStats.OnStatIncrease(EquipmentCard.ActionType.Counter, string.Empty, item);
			}
		}
	}

	
	private void OnPlayerReflect(ICombatEffectContainer a_container, Targetable a_target)
	{
		Targetable source = a_container.Source;
		if (source != null && source.AIController != null)
		{
			int item = (int)source.AIController.CreatureType;
			this.PlayerReflect.Add(item);
			if (CombatStats.OnStatIncrease != null)
			{
				CombatStats.OnStatIncrease(EquipmentCard.ActionType.Reflect, string.Empty, item);
			}
		}
	}

	
	private void OnPlayerRiposte(PlayerCombatAttack a_attack, Targetable a_target)
	{
		if (a_target != null && a_target.AIController != null)
		{
			int item = (int)a_target.AIController.CreatureType;
			this.PlayerRiposte.Add(item);
			if (CombatStats.OnStatIncrease != null)
			{
				CombatStats.OnStatIncrease(EquipmentCard.ActionType.Riposte, string.Empty, item);
			}
		}
	}

	
	/// <summary>
	/// Classifies each new AI once. It is an enemy unless its spawner is one of the encounter's
	/// friendly spawners, so an AI with no spawner counts as an enemy.
	/// </summary>
	private void OnTargetAdded(Targetable a_target)
	{
		AI component = a_target.GetComponent<AI>();
		// HashSet.Add returns false for an AI already seen, which stops the Attach replay and a
		// later OnTargetAdded from double counting.
		if (component != null && this.m_attachedAI.Add(component))
		{
			bool flag = true;
			AISpawner spawner = component.Spawner;
			// CombatEncounter.Instance is read only when the AI has a spawner.
			if (spawner != null && CombatEncounter.Instance.FriendlySpawners.Contains(spawner))
			{
				flag = false;
			}
			if (flag)
			{
				this.m_data.EnemyAISpawned++;
				this.AttachAI(component, new Destroyable.DestroyDelegate(this.OnEnemyAIDestroyed), new Destroyable.ReanimateDelegate(this.OnEnemyAIReanimated));
				Creature component2 = component.GetComponent<Creature>();
				if (component2 != null)
				{
					CreatureType enemyCreatureTypes = this.EnemyCreatureTypes;
					// Example: if the mask holds type A, adding a B enemy stores A|B, and another
					// A enemy leaves it unchanged.
					enemyCreatureTypes |= component2.CreatureType;
					this.m_data.EnemyCreatureTypes = (int)enemyCreatureTypes;
				}
			}
			else
			{
				this.m_data.FriendlyAISpawned++;
				Controller component3 = component.GetComponent<Controller>();
				// Companions count toward FriendlyAISpawned but get no destroy or reanimate hooks,
				// so their deaths never enter FriendlyAIKilled.
				if (component3 != null && component3.CreatureType == CreatureType.Companion)
				{
					return;
				}
				this.AttachAI(component, new Destroyable.DestroyDelegate(this.OnFriendlyAIDestroyed), new Destroyable.ReanimateDelegate(this.OnFriendlyAIReanimated));
			}
		}
	}

	
	private void OnEnemyAIDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
	{
		AI component = a_destroyable.GetComponent<AI>();
		if (component != null)
		{
			// The kill is recorded with the type from the AI's creature reference. It is raised as
			// KillUsingAnything before the item-specific kill.
			int num = (int)component.Ref.CreatureRef.CreatureType;
			this.m_data.EnemyAIKilled.Add(num);
			if (CombatStats.OnStatIncrease != null)
			{
				CombatStats.OnStatIncrease(EquipmentCard.ActionType.KillUsingAnything, string.Empty, num);
			}
			this.UpdateItemKill(num, a_container);
		}
	}

	
	private void UpdateItemKill(int a_targetId, ICombatEffectContainer a_container)
	{
		ICombatEffectContainer topContainer = CombatUtils.GetTopContainer(a_container);
		// A kill with no top container, or one that is not a MonoBehaviour, still counts in
		// EnemyAIKilled. It gets no item tally and no KillUsingItem event.
		if (topContainer != null && topContainer is MonoBehaviour)
		{
			string arg = this.UpdateTargetTally(a_targetId, (MonoBehaviour)topContainer, ref this.m_data.ItemKillTally);
			if (CombatStats.OnStatIncrease != null)
			{
				CombatStats.OnStatIncrease(EquipmentCard.ActionType.KillUsingItem, arg, a_targetId);
			}
		}
	}

	
	/// <summary>
	/// Returns the card id used as the key. When a_topContainer is null it returns an empty string
	/// and leaves the dictionary as it was.
	/// </summary>
	private string UpdateTargetTally(int a_targetId, MonoBehaviour a_topContainer, ref Dictionary<string, List<int>> a_dataDictionary)
	{
		string text = string.Empty;
		if (a_topContainer != null)
		{
			Equipment component = a_topContainer.GetComponent<Equipment>();
			if (component != null)
			{
				text = component.Card.CardData.Id;
			}
			else
			{
				// When the top container has no Equipment, the kill or hit is credited to the
				// player's currently equipped weapon card.
				text = Player.Instance.InventoryData.Weapon.Card.CardData.Id;
			}
			List<int> list;
			if (!a_dataDictionary.TryGetValue(text, out list))
			{
				list = new List<int>();
			}
			list.Add(a_targetId);
			// The write-back stores a newly created list, and for an existing key it reassigns the
			// same list. Example: two hits on type T with card w give dictionary[w] = [T, T].
			a_dataDictionary[text] = list;
		}
		return text;
	}

	
	private void OnEnemyAIReanimated(Destroyable a_destroyable)
	{
		AI component = a_destroyable.GetComponent<AI>();
		if (component != null)
		{
			// List.Remove drops the first entry equal to this creature type, not the entry from
			// this creature's own death. With [T, U, T], a revived T leaves [U, T], so the count
			// for that type drops by one.
			this.m_data.EnemyAIKilled.Remove((int)component.Ref.CreatureRef.CreatureType);
		}
	}

	
	private void OnFriendlyAIDestroyed(Destroyable a_destroyable, ICombatEffectContainer a_container)
	{
		AI component = a_destroyable.GetComponent<AI>();
		if (component != null)
		{
			this.m_data.FriendlyAIKilled.Add((int)component.Ref.CreatureRef.CreatureType);
		}
	}

	
	private void OnFriendlyAIReanimated(Destroyable a_destroyable)
	{
		AI component = a_destroyable.GetComponent<AI>();
		if (component != null)
		{
			this.m_data.FriendlyAIKilled.Remove((int)component.Ref.CreatureRef.CreatureType);
		}
	}

	
	/// <summary>
	/// Public static delegate field that listeners combine into. Every raise site checks it for
	/// null first.
	/// </summary>
	public static CombatStats.StatIncreaseEvent OnStatIncrease;

	
	private static CombatStats m_instance;

	
	private CombatStatsData m_data;

	
	/// <summary>
	/// Holds every AI OnTargetAdded has processed, including companions that were given no hooks.
	/// </summary>
	private readonly HashSet<AI> m_attachedAI = new HashSet<AI>();

	
	/// <summary>
	/// a_creatureId carries a CreatureType cast to int, or -1 for ability uses. a_equipmentId is a
	/// card id or an empty string.
	/// </summary>
	public delegate void StatIncreaseEvent(EquipmentCard.ActionType a_actionType, string a_equipmentId, int a_creatureId);
}
