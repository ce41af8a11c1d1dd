/*
 * Armour on a controller that absorbs ordinary hits and is worn down only by hits whose id
 * contains "flurry". While intact it sits in the controller's Armor list and sets the override
 * effect set. It also scales incoming controller damage, filters stimuli and can predict whether a
 * batch of hits will break it. Health is InitialHealth minus hits taken; at zero the armour leaves
 * the Armor list and raises its broken events. Regeneration over time or FullRegen puts it back.
 * Static delegates report events for every protection, and instance delegates for this one only.
 */
using UnityEngine;
using System.Collections.Generic;

public class Protection : MonoBehaviour, IArmored
{
	public delegate void OnDamageDelegate( Protection a_protection, int a_amount, bool a_modified );
	public delegate void OnDamagedByDelegate( ICombatEffectContainer a_container, Protection a_protection, int a_amount );
	public delegate void ProtectionEffectedDelegate( Protection a_protection, ICombatEffectContainer a_container );
	public delegate void ProtectionDelegate( Protection a_protection );
	public delegate void BrokenDelegate( ICombatEffectContainer a_container, Protection a_protection );

	public static OnDamageDelegate OnProtectionDamaged;
	public static ProtectionDelegate OnProtectionDamageAbsorbed;
	public static OnDamageDelegate OnProtectionRegen;
	public static BrokenDelegate OnProtectionBroken;

	[SerializeField] private EffectSet m_effectSet;
	[SerializeField] private EffectSet m_brimstoneEffectSet;

	[SerializeField] private float m_damageInMultiplier;
	[SerializeField] private float m_regenTime;
	[SerializeField] int m_regenAmount = 1;
	[SerializeField] bool m_startBroken;

	/// <summary>
	/// -1 means not fetched yet. InitialHealth asks CombatManager once and caches any non-negative
	/// result.
	/// </summary>
	private int m_initialHealth = -1;
	public int InitialHealth
	{
		get
		{
			if( m_initialHealth < 0 )
			{
				m_initialHealth = CombatManager.Instance.GetFlurryThreshold( m_controller );
			}
			return m_initialHealth;
		}
	}


	private CombatFilter m_filter;

	public ProtectionEffectedDelegate OnAbsorbed { get; set; }
	public OnDamagedByDelegate OnDamaged { get; set; }
	public BrokenDelegate OnBroken { get; set; }


	/// <summary>
	/// On the frame the armour breaks, m_breakNextFrame keeps this false, so filtering and damage
	/// scaling still apply for the rest of that frame. Update clears the flag afterwards.
	/// </summary>
	private bool Broken
	{
		get
		{
			return !m_breakNextFrame && Health <= 0;
		}
	}

	// Use this for initialization
	void Awake()
	{
		// A brimstone spawner selects the alternate effect set. An AI component on the same object
		// is required here.
		AISpawner spawner = this.GetComponent<AI>().Spawner;

		if( spawner == null || !spawner.Brimstone )
		{
			if( m_effectSet != null )
			{
				m_effectSet.Init();
			}
			m_overrideEffectSet = m_effectSet;
		}
		else
		{
			if( m_brimstoneEffectSet != null )
			{
				m_brimstoneEffectSet.Init();
			}
			m_overrideEffectSet = m_brimstoneEffectSet;
		}

		m_controller = this.GetComponent<Controller>();
		AddArmor();
		m_controller.OnHitBy += OnHitBy;
		m_controller.ModifyDamageIn += ModifyDamageIn;
		m_controller.WillHitsBreakArmor += WillHitsBreakArmor;


		m_destroyable = this.GetComponent<Destroyable>();
		m_actor = this.GetComponent<Actor>();
		if( m_actor != null )
		{
			m_actor.IsStimulusValid.Add( IsStimulusValid );
		}

		Model model = m_controller.Model;
		if( model != null )
		{
			m_attachments = model.GetComponent<ProtectionAttachments>();
		}

		// Starting broken is deferred to the first Update, which empties health and removes the
		// armour.
		m_removeArmor = m_startBroken;
	}

	/// <summary>
	/// The Contains check keeps the armour listed only once, so repeated regens neither duplicate
	/// it nor reset the effect set.
	/// </summary>
	private void AddArmor()
	{
		if( !m_controller.Armor.Contains( this ) )
		{
			m_controller.Armor.Add( this );
			m_controller.SetOverrideEffectSet( m_overrideEffectSet );
		}
	}

	private void BreakArmor()
	{
		m_controller.Armor.Remove( this );
		m_controller.ClearOverrideEffectSet();
	}

	private void OnDestroy()
	{
		BreakArmor();
		m_controller.OnHitBy -= OnHitBy;
		m_controller.ModifyDamageIn -= ModifyDamageIn;
		m_controller.WillHitsBreakArmor -= WillHitsBreakArmor;
		if( m_actor != null )
		{
			m_actor.IsStimulusValid.Remove( IsStimulusValid );
		}
	}

	// Update is called once per frame
	void Update()
	{
		// While the owner is dead, the armour neither breaks, regenerates nor clears its break
		// flag.
		if( m_destroyable.IsDead )
		{
			return;
		}

		if( m_removeArmor )
		{
			m_removeArmor = false;
			m_hitsTaken = InitialHealth;
			BreakArmor();
		}

		// Regen runs only while the armour is partly damaged; armour at 0 health or below waits
		// for FullRegen. Example: with initial 5, 3 hits taken and regen 1 every 2 s, health goes
		// from 2 to 3 two seconds after the last hit or regen. The clamp keeps health from rising
		// above InitialHealth.
		if( Health > 0 &&
			Health < InitialHealth &&
			m_regenTime > 0 )
		{
			if( Time.time - m_regenTimerStart >= m_regenTime )
			{
				m_hitsTaken -= m_regenAmount;
				if( m_hitsTaken < 0 )
				{
					m_hitsTaken = 0;
				}
				m_regenTimerStart = Time.time;
				OnRegen( m_regenAmount, true );
			}
		}

		if( m_breakNextFrame )
		{
			m_breakNextFrame = false;
		}
	}

	void OnHitBy( Hit a_hit )
	{
		// Nothing is counted or reported while the armour is broken or the owner is invulnerable.
		if( Broken || m_destroyable.Invulnerable > 0 )
		{
			return;
		}

		// Hits with these ids neither damage the armour nor count as absorbed.
		if( a_hit.Id == "protection_absorbed" ||
			a_hit.Id == "stagger" ||
			a_hit.Id == "block" ||
			a_hit.Id == "interrupt" )
		{
			return;
		}

		// Damage starts from the effect's flurry multiplier. The attacker's outgoing mods adjust
		// it unless the effect opts out, then this controller's incoming mods, and the result is
		// rounded. Example: 1.0 raised to 1.6 rounds to 2 while the original rounds to 1, so
		// OnProtectionDamaged reports modified as true.
		if( a_hit.Id.Contains( "flurry" ) )
		{
			float originalAmount = a_hit.Effect.FlurryDamageMultiplier;
			float amount = originalAmount;

			if( !a_hit.Effect.IgnoreFlurryModifierOuts )
			{
				//Any mods on the attacker
				Controller attacker = a_hit.Effect.Container.Source.GetComponent<Controller>();
				if( attacker != null )
				{
					Controller.ModifyProtectionDamageDelegate roundDelegate = attacker.ModifyProtectionDamageOut;
					if( roundDelegate != null )
					{
						roundDelegate( a_hit.Effect.Container, a_hit.Target, ref amount );
					}
				}
			}

			//Any mods on the protection
			Controller.ModifyProtectionDamageDelegate protectionDelegate = m_controller.ModifyProtectionDamageIn;
			if( protectionDelegate != null )
			{
				protectionDelegate( a_hit.Effect.Container, a_hit.Target, ref amount );
			}

			int iAmount = Mathf.RoundToInt( amount );
			int iOriginalAmount = Mathf.RoundToInt( originalAmount );
			m_hitsTaken += iAmount;
			if( OnDamaged != null )
			{
				OnDamaged( a_hit.Effect.Container, this, iAmount );
			}
			if( OnProtectionDamaged != null )
			{
				OnProtectionDamaged( this, iAmount, iAmount != iOriginalAmount );
			}
			if( m_attachments != null )
			{
				// Health can drop below zero, so the ratio is held at 0 rather than going
				// negative.
				float healthRatio = 0.0f;
				if( Health > 0 )
				{
					healthRatio = (float)Health / (float)InitialHealth;
				}
				m_attachments.UpdateAttachments( healthRatio );
			}

			if( Health <= 0 )
			{
				BreakArmor();

				// Keeps Broken false until the next Update, even though the armour has already
				// left the Armor list.
				m_breakNextFrame = true;

				if( OnBroken != null )
				{
					OnBroken( a_hit.Effect.Container, this );
				}
				if( OnProtectionBroken != null )
				{
					OnProtectionBroken( a_hit.Effect.Container, this );
				}
			}

			// Each flurry hit restarts the regen delay.
			if( m_regenTime > 0 )
			{
				m_regenTimerStart = Time.time;
			}
		}
		else
		{
			// Any other hit is absorbed and is reported only when CombatUtils says its effect can
			// affect protection.
			if( !CombatUtils.CanAffectProtection( a_hit.Effect.Container as CombatEffect ) )
			{
				return;
			}

			if( OnAbsorbed != null )
			{
				OnAbsorbed( this, a_hit.Effect.Container );
			}

			if( OnProtectionDamageAbsorbed != null )
			{
				OnProtectionDamageAbsorbed( this );
			}
		}
	}

	/// <summary>
	/// Broken armour and non-hit stimuli pass unchanged. While the armour is intact, hit stimuli
	/// pass only for these ids, so the actor drops any other hit.
	/// </summary>
	bool IsStimulusValid( Stimulus a_stimulus )
	{
		if( Broken )
		{
			return true;
		}

		StimulusHit hit = a_stimulus as StimulusHit;

		if( hit == null )
		{
			return true;
		}

		return hit.Id == "protection_absorbed"
			|| hit.Id == "hit"
			|| hit.Id == "stagger"
			|| hit.Id == "block"
			|| hit.Id == "interrupt"
			|| hit.Id.Contains( "flurry" );
	}



	/// <summary>
	/// Dry run of OnHitBy's flurry arithmetic over a batch of hits; it changes no state. Example:
	/// with initial 5 and 3 taken, two flurry hits rounding to 1 each give 5 - (3 + 2) = 0, so the
	/// result is true.
	/// </summary>
	bool WillHitsBreakArmor( List<Hit> a_hits )
	{
		if( Broken )
		{
			return false;
		}

		int amount = 0;

		foreach( var hit in a_hits )
		{
			if( hit.Id == "protection_absorbed" ||
				hit.Id == "stagger" ||
				hit.Id == "block" ||
				hit.Id == "interrupt" )
			{
				continue;
			}

			if( hit.Id.Contains( "flurry" ) )
			{
				float originalAmount = hit.Effect.FlurryDamageMultiplier;
				float thisAmount = originalAmount;
				if( !hit.Effect.IgnoreFlurryModifierOuts )
				{
					// Any mods on the attacker
					Controller attacker = hit.Effect.Container.Source.GetComponent<Controller>();
					if( attacker != null )
					{
						Controller.ModifyProtectionDamageDelegate roundDelegate = attacker.ModifyProtectionDamageOut;
						if( roundDelegate != null )
						{
							roundDelegate( hit.Effect.Container, hit.Target, ref thisAmount );
						}
					}
				}

				//Any mods on the protection
				Controller.ModifyProtectionDamageDelegate protectionDelegate = m_controller.ModifyProtectionDamageIn;
				if( protectionDelegate != null )
				{
					protectionDelegate( hit.Effect.Container, hit.Target, ref thisAmount );
				}

				int thisAmountAsInt = Mathf.RoundToInt( thisAmount );


				amount += thisAmountAsInt;
			}
		}

		// see if this will actually destroy the armor
		return ( InitialHealth - ( m_hitsTaken + amount ) ) <= 0;
	}


	/// <summary>
	/// While intact, scales the controller's own damage: a multiplier of 0.25 turns 40 into 10, and
	/// 0 stops it entirely.
	/// </summary>
	void ModifyDamageIn( ICombatEffectContainer a_container, Targetable a_target, ref float a_controllerDamage, Destroyable.DamageType a_damageType, bool a_blocked )
	{
		if( Broken )
		{
			return;
		}
		a_controllerDamage = a_controllerDamage * m_damageInMultiplier;
	}

	/// <summary>
	/// Reports the whole InitialHealth as the regen amount, whatever damage was actually restored.
	/// </summary>
	public void FullRegen( bool a_updateAttachments )
	{
		int regenAmount = InitialHealth;
		m_hitsTaken = 0;

		OnRegen( regenAmount, a_updateAttachments );
	}

	/// <summary>
	/// Relists the armour and cancels a pending break flag, so Broken follows the restored health
	/// straight away.
	/// </summary>
	void OnRegen( int a_amount, bool a_updateAttachments )
	{
		AddArmor();
		m_breakNextFrame = false;

		if( OnProtectionRegen != null )
		{
			OnProtectionRegen( this, a_amount, false );
		}
		if( m_attachments != null )
		{
			if( a_updateAttachments )
			{
				m_attachments.UpdateAttachments( (float)Health / (float)InitialHealth );
			}
		}
	}

	private Controller m_controller;
	private Actor m_actor;
	private Destroyable m_destroyable;
	private ProtectionAttachments m_attachments;

	private int m_hitsTaken;
	private float m_regenTimerStart;
	private bool m_breakNextFrame;
	private bool m_removeArmor;
	private EffectSet m_overrideEffectSet;

	/// <summary>
	/// Can be negative after overkill, because m_hitsTaken is not capped when damage is applied.
	/// </summary>
	public int Health
	{
		get
		{
			return InitialHealth - m_hitsTaken;
		}
	}
	public float HealthRatio
	{
		get
		{
			return (float)Health / InitialHealth;
		}
	}
	public Controller Controller
	{
		get
		{
			return m_controller;
		}
	}
}
