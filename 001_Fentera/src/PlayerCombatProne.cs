/*
 * Picks a finisher attack against a prone target by three nested lookups. It first finds data for
 * the creature type, falling back to the first entry. Within that data it picks by the front or
 * back approach direction, again falling back to the first entry. It then picks a distance bucket
 * by maxRange, at random or by variant 0. Start builds every lookup, so GetFinisherAttack depends
 * on it having run. The same data also answers whether an attack is a finisher and wires OnHit
 * callbacks to every finisher attack.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerCombatProne : MonoBehaviour
{
	/// <summary>
	/// The first entry becomes the fallback for creature types that have no entry of their own.
	/// </summary>
	[SerializeField] private FinisherAttackData[] m_finishers;
	[SerializeField] private string m_animation;
	[SerializeField] private string m_animationStateMachine;
	[SerializeField] private float m_range = 3.0f;
	[SerializeField] private float m_angle = 360.0f;
	[SerializeField] private float m_idealSeparation = 1.5f;
	[SerializeField] private AnimationCurve m_lerpCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
	[SerializeField] private int m_turnStartFrame;
	[SerializeField] private int m_turnFrames = 3;
	[SerializeField] private int m_moveStartFrame;
	[SerializeField] private int m_moveFrames = 3;

	public string Animation => m_animation;
	public string AnimationStateMachine => m_animationStateMachine;
	public float IdealSeparation => m_idealSeparation;
	public float Range => m_range;
	public float Angle => m_angle;
	public AnimationCurve LerpCurve => m_lerpCurve;
	public int TurnStartFrame => m_turnStartFrame;
	public int TurnFrames => m_turnFrames;
	public int MoveStartFrame => m_moveStartFrame;
	public int MoveFrames => m_moveFrames;

	private PlayerController m_controller;
	private FinisherAttackData m_defaultFinisher;
	private Dictionary<CreatureType, FinisherAttackData> m_finisherData = new Dictionary<CreatureType, FinisherAttackData>();

	private void Start()
    {
        m_controller = transform.parent.GetParent<PlayerController>();
        if (m_finishers.Length >= 1)
        {
            m_defaultFinisher = m_finishers[0];
        }
        // Dictionary.Add throws on a repeated key, so each targetCreature must be unique. Each
        // entry's Init also builds its direction and distance lists.
        for (int i = 0; i < m_finishers.Length; ++i)
        {
            FinisherAttackData data = m_finishers[i];
            data.Init();
            m_finisherData.Add(data.targetCreature, data);
        }
    }

	public void Use()
	{
		m_controller.Combat.OnProneUsed(this);
	}

	/// <summary>
	/// The creature type is resolved in rising priority: the target's own type, then
	/// a_overrideCreatureType, then a_data's override faction.
	/// </summary>
	public FinisherAttack GetFinisherAttack(Targetable m_targetable, Targetable m_target, Controller.ProneFinisherData a_data, CreatureType? a_overrideCreatureType = null)
	{
		CreatureType creatureType = m_target.AIController.CreatureType;
		if (a_overrideCreatureType.HasValue)
		{
			creatureType = a_overrideCreatureType.Value;
		}

		if (a_data.useOverrideFaction)
		{
			creatureType = a_data.overrideFaction;
		}

		// The angle is measured between the attacker-to-target direction and the target's facing.
		// Under 90 means both point roughly the same way, so the attacker is treated as behind the
		// target.
		float angle = MathUtils.QuickAngle((m_target.transform.position - m_targetable.transform.position).normalized, m_target.transform.forward);
		FinisherDirection direction = angle < 90.0f ? FinisherDirection.Back : FinisherDirection.Front;
		FinisherAttackData data;
		// Unknown creature types use the first configured entry. With an empty m_finishers array
		// that fallback is null.
		if (!m_finisherData.TryGetValue(creatureType, out data))
		{
			data = m_defaultFinisher;
		}
		return data.FindAttack(direction, Vector3.Distance(m_targetable.transform.position, m_target.transform.position), a_data);
	}

	public bool IsAttackFinisher(PlayerCombatAttack a_attack)
	{
		for (int i = 0; i < m_finishers.Length; ++i)
		{
			if (m_finishers[i].HasAttack(a_attack))
			{
				return true;
			}
		}
		return false;
	}

	public void SubscribeToFinishersOnHit(PlayerCombatAttack.AttackTargetDelegate a_callback)
	{
		for (int i = 0; i < m_finishers.Length; ++i)
		{
			m_finishers[i].SubscribeOnHit(a_callback);
		}
	}

	public void UnSubscribeFromFinishersOnHit(PlayerCombatAttack.AttackTargetDelegate a_callback)
	{
		for (int i = 0; i < m_finishers.Length; ++i)
		{
			m_finishers[i].UnSubscribeOnHit(a_callback);
		}
	}

	[System.Serializable]
	public class FinisherAttackData
	{
		public CreatureType targetCreature;
		public FinisherFaction faction;
		public FinisherFactionData[] data;

		/// <summary>
		/// The first direction entry, used when the requested direction has none.
		/// </summary>
		private FinisherFactionData m_default;
		private Dictionary<FinisherDirection, FinisherFactionData> m_data = new Dictionary<FinisherDirection, FinisherFactionData>();

		public void Init()
		{
			if (data.Length >= 1)
			{
				m_default = data[0];
			}
			for (int i = 0; i < data.Length; ++i)
			{
				// The local name hides the field, so the array is read through this.data. Repeated
				// directions make Add throw.
				FinisherFactionData data = this.data[i];
				data.Init();
				m_data.Add(data.direction, data);
			}
		}

		public FinisherAttack FindAttack(FinisherDirection a_direction, float a_distance, Controller.ProneFinisherData a_data)
		{
			FinisherFactionData data;
			if (!m_data.TryGetValue(a_direction, out data))
			{
				data = m_default;
			}
			return data.FindAttack(faction, a_direction, a_distance, a_data);
		}

		public bool HasAttack(PlayerCombatAttack a_attack)
		{
			for (int i = 0; i < data.Length; ++i)
			{
				if (data[i].HasAttack(a_attack))
				{
					return true;
				}
			}
			return false;
		}

		public void SubscribeOnHit(PlayerCombatAttack.AttackTargetDelegate a_callback)
		{
			for (int i = 0; i < data.Length; ++i)
			{
				data[i].SubscribeOnHit(a_callback);
			}
		}

		public void UnSubscribeOnHit(PlayerCombatAttack.AttackTargetDelegate a_callback)
		{
			for (int i = 0; i < data.Length; ++i)
			{
				data[i].UnSubscribeOnHit(a_callback);
			}
		}
	}

	[System.Serializable]
	public class FinisherFactionData
	{
		public FinisherDirection direction;
		public FinisherDirectionData[] data;

		/// <summary>
		/// Entries with a positive maxRange are kept sorted ascending. Entries with maxRange of 0
		/// or less act as unbounded fallbacks.
		/// </summary>
		private List<FinisherDirectionData> m_shortData = new List<FinisherDirectionData>();
		private List<FinisherDirectionData> m_longData = new List<FinisherDirectionData>();

		public void Init()
		{
			m_shortData.AddRange(data);
			// Walking backwards lets RemoveAt run without skipping elements. For example,
			// maxRanges [2, 0, 1] give a short list [1, 2] and a long list holding the 0 entry.
			for (int i = m_shortData.Count - 1; i >= 0; --i)
			{
				if (m_shortData[i].maxRange <= 0.0f)
				{
					m_longData.Add(m_shortData[i]);
					m_shortData.RemoveAt(i);
				}
			}
			m_shortData.Sort((FinisherDirectionData a, FinisherDirectionData b) => { return a.maxRange.CompareTo(b.maxRange); });
		}

		/// <summary>
		/// The distance must be strictly below maxRange. For example, distance 1.5 with ranges 1, 2
		/// and 3 gives the options 2 and 3.
		/// </summary>
		public FinisherAttack FindAttack(FinisherFaction a_faction, FinisherDirection a_direction, float a_distance, Controller.ProneFinisherData a_data)
		{
			List<FinisherDirectionData> options = new List<FinisherDirectionData>();
			for (int i = 0; i < m_shortData.Count; ++i)
			{
				if (a_distance < m_shortData[i].maxRange)
				{
					if (!a_data.limitVariants || m_shortData[i].variant == 0)
					{
						options.Add(m_shortData[i]);
					}
				}
			}
			// The fallback list is used only when no bounded entry fits, and it is not filtered by
			// variant.
			if (options.Count == 0)
			{
				options.AddRange(m_longData);
			}
			// The integer Random.Range excludes its upper bound, so any option can be picked.
			FinisherDirectionData selectedData = options[UnityEngine.Random.Range(0, options.Count)];
			// With limited variants, the first variant-0 option replaces the random pick when one
			// exists.
			if (a_data.limitVariants)
			{
				for(int i = 0; i < options.Count; ++i)
				{
					if(options[i].variant == 0)
					{
						selectedData = options[i];
						break;
					}
				}
			}
			return new FinisherAttack()
			{
				attack = selectedData.attack,
				faction = a_faction,
				direction = a_direction,
				distance = selectedData.distance,
				variant = selectedData.variant
			};
		}

		/// <summary>
		/// Compares by reference against every entry, not only the sorted lists.
		/// </summary>
		public bool HasAttack(PlayerCombatAttack a_attack)
		{
			for (int i = 0; i < data.Length; ++i)
			{
				if (data[i].attack == a_attack)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Delegates stack, so each subscribe should be paired with one unsubscribe, or the
		/// callback fires once per extra subscription.
		/// </summary>
		public void SubscribeOnHit(PlayerCombatAttack.AttackTargetDelegate a_callback)
		{
			for (int i = 0; i < data.Length; ++i)
			{
				PlayerCombatAttack atk = data[i].attack;
				atk.OnHit += a_callback;
			}
		}

		public void UnSubscribeOnHit(PlayerCombatAttack.AttackTargetDelegate a_callback)
		{
			for (int i = 0; i < data.Length; ++i)
			{
				PlayerCombatAttack atk = data[i].attack;
				atk.OnHit -= a_callback;
			}
		}
	}

	[System.Serializable]
	public class FinisherDirectionData
	{
		public FinisherDistance distance;
		public int variant;
		/// <summary>
		/// A value of 0 or less puts the entry in the unbounded fallback list.
		/// </summary>
		public float maxRange;
		public PlayerCombatAttack attack;
	}
}
