/*
 * Controls a thief enemy that carries either one stolen equipment item or an amount of gold and
 * food, as set up by Init from the encounter's thief objective. Init also subscribes to the
 * Destroyable's damage and destruction events. Damage returns gold and food in proportion to lost
 * health, up to 80%, and destruction returns the rest or marks the equipment as recovered. Escape
 * only calls the OnEscape delegate.
 */
using System.Linq;
using UnityEngine;

public class ThiefController : AIController
{
	[SerializeField] private Portal m_portalPrefab = null;
	[SerializeField] private Model m_resourceModelPrefab = null;
	[SerializeField] private Model m_equipmentModelPrefab = null;

	public Portal PortalPrefab
	{
		get { return m_portalPrefab; }
	}

	public Model ResourceModelPrefab
	{
		get { return m_resourceModelPrefab; }
	}

	public Model EquipmentModelPrefab
	{
		get { return m_equipmentModelPrefab; }
	}

	public delegate void EscapeDelegate( ThiefController a_controller );

	private EscapeDelegate			m_onEscape;

	public EscapeDelegate OnEscape
	{
		get { return m_onEscape; }
		set { m_onEscape = value; }
	}

	private int							m_stolenFood = 0;
	private int							m_stolenGold = 0;
	private bool						m_stolenEquipment = false;

	private int							m_goldRefunded = 0;
	private int							m_foodRefunded = 0;

	public void SelectModelPrefab( bool a_equipment )
	{
		// Equipment thieves use the equipment model prefab, and all others use the resource model
		// prefab.
		ModelPrefab = !a_equipment ? m_resourceModelPrefab : m_equipmentModelPrefab;
	}

	public void Init()
	{
		CombatEncounter encounter = CombatEncounter.Instance;
		CombatObjectiveThief objective = encounter.GetObjective< CombatObjectiveThief >();

		if ( objective != null )
		{
			// The flag on the shared objective means only the first thief to get here takes the
			// equipment; later thieves carry resources instead.
			if ( ( objective.DevStealEquipment || objective.StolenEquipmentCard != null ) && !objective.HasStolenEquipmentBeenAssigned )
			{
				objective.HasStolenEquipmentBeenAssigned = true;

				// With only the dev flag and no card, equipment stays null and no model is
				// attached, but the thief still counts as carrying equipment.
				Equipment equipment = null;

				if ( objective.StolenEquipmentCard != null )
				{
					equipment = objective.StolenEquipmentCard.Equipment.ResolveEquipmentPrefab();
				}
				
				if ( equipment is Weapon )
				{
					Transform node = Model.FindAttachNode( "attach_weapon" );
					Model.Create( equipment.ModelPrefab, node, this );
				}
				else if ( equipment is Shield )
				{
					Transform node = Model.FindAttachNode( "attach_shield" );
					Model.Create( equipment.ModelPrefab, node, this );
				}

				m_stolenFood = 0;
				m_stolenGold = 0;
				m_stolenEquipment = true;
			}
			else
			{
				m_stolenFood = objective.StolenFood;
				// Carried gold is at least 5, even when the objective stole less.
				m_stolenGold = Mathf.Max( 5, objective.StolenGold );
				m_stolenEquipment = false;
			}
		}

		Destroyable destroyable = GetComponent< Destroyable >();
		destroyable.OnDamaged	+= OnThiefDamaged;
		destroyable.OnDestroyed	+= OnDestroyed;
		m_goldRefunded = 0;
		m_foodRefunded = 0;
	}

	public void Escape()
	{
		if ( m_onEscape != null )
		{
			m_onEscape( this );
		}
	}

	private void OnThiefDamaged( Destroyable a_destroyable, Destroyable.Damage a_damage )
	{
		if ( a_destroyable.IsDead )
		{
			return;
		}

		// Example: 50 gold at half health gives floor(0.5 × 50 × 0.8) = 20; with 12 already
		// refunded, 8 gold is spawned. Only increases are paid out, so regained health takes
		// nothing back.
		float damage = 1.0f - a_destroyable.HealthRatio;
		int goldRefund = Mathf.FloorToInt( damage * m_stolenGold * 0.8f );
		int foodRefund = Mathf.FloorToInt( damage * m_stolenFood * 0.8f );
		int goldDelta = goldRefund - m_goldRefunded;
		
		if ( goldDelta > 0 )
		{
			m_goldRefunded += goldDelta;
			LootManager.Instance.SpawnGold( a_destroyable.transform.position, goldDelta );
		}

		int foodDelta = foodRefund - m_foodRefunded;
		
		if ( foodDelta > 0 )
		{
			PlayerFoodStat food = Player.Instance.Food;
			food.Set( food.Get() + foodDelta );
			m_foodRefunded += foodDelta;
		}
	}

	private void OnDestroyed( Destroyable a_destroyable, ICombatEffectContainer a_container )
	{
		if ( m_stolenEquipment )
		{
			CombatObjectiveThief objective = CombatEncounter.Instance.GetObjective< CombatObjectiveThief >();

			if ( objective != null )
			{
				objective.HasRecoveredEquipment = true;
			}
		}
		else
		{
			int goldLeft	= Mathf.Max( 0, m_stolenGold - m_goldRefunded );
			int foodLeft	= Mathf.Max( 0, m_stolenFood - m_foodRefunded );
		
			// Refund the other stolen stuff

			if ( goldLeft > 0 )
			{
				AI ai = GetComponent< AI >();

				// When no spawner holds any AI other than this thief, the gold goes straight to
				// the player; otherwise it drops as loot at the thief's position.
				if ( CombatEncounter.Instance && !CombatEncounter.Instance.EnemySpawners.Any( s => s.AI.Any( a => a != ai ) ) )
				{
					PlayerGoldStat gold = Player.Instance.Gold;
					gold.Set( gold.Get() + goldLeft );
				}
				else
				{
					LootManager.Instance.SpawnGold( a_destroyable.transform.position, goldLeft );
				}
			}

			// Food is always credited directly, even when foodLeft is 0.
			PlayerFoodStat food = Player.Instance.Food;
			food.Set( food.Get() + foodLeft );
		}
		
		// Both handlers are detached after one destruction, so the refunds are not paid again.
		a_destroyable.OnDamaged	-= OnThiefDamaged;
		a_destroyable.OnDestroyed	-= OnDestroyed;
	}
}
