using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class AIController : Controller
{
  public delegate void ModifyReanimateChanceDelegate(ICombatEffectContainer a_container, Targetable a_target, ref float a_chance);
  private ModifyReanimateChanceDelegate m_modifyReanimateChance;
  
  public ModifyReanimateChanceDelegate ModifyReanimateChance
  {
    get { return m_modifyReanimateChance; }
    set { m_modifyReanimateChance = value; }
  }
  
  public delegate void ModifyReanimateDelayDelegate(ICombatEffectContainer a_container, Targetable a_target, ref float a_delay);
  private ModifyReanimateDelayDelegate m_modifyReanimateDelay;
  
  public ModifyReanimateDelayDelegate ModifyReanimateDelay
  {
    get { return m_modifyReanimateDelay; }
    set { m_modifyReanimateDelay = value; }
  }
  
  public delegate void AttackerLostDelegate();
  private AttackerLostDelegate m_onAttackerCleared;
  
  public AttackerLostDelegate OnAttackerCleared
  {
    get { return m_onAttackerCleared; }
    set { m_onAttackerCleared = value; }
  }
  
  public void TriggerAttackerCleared()
  {
    // Does nothing when no handler is assigned.
    if (m_onAttackerCleared != null)
    {
      m_onAttackerCleared();
    }
  }
  
  [SerializeField]
  protected AIMode m_mode;
  public AIMode Mode 
    { 
        get { return m_mode; } 
        set { m_mode = value; } 
    }

  [SerializeField] protected int m_power;
  /// <summary>
  /// Power which determines this object's strength/usefulness to the not-player.  There are numbers which won't effect any AI decisions,
  /// at all, but are just used as indications of designers intentions when building new dungeons.
  /// Current Guidance: 
  ///   10      fodder, easily defeateded by any of the playing characters
  ///   20      common foe, can be defeated by any of the playingcharacters
  ///   30      Leiutenants - slightly more difficult than other common foes.
  ///   40      common boss - interesting boss, can be defeated by no more than 3 of the playing characters
  ///   50      special boss - should require a distinct strategy to defeat by up to 4 of the playing characters
  ///   60      legendary - difficulty greater than any the players have encountered to date, regardless of group size.
  /// </summary>
  public int Power { get { return m_power; } }

  [SerializeField]
  protected int m_beatWeight = 1;
  /// <summary>
  /// An unset or out-of-range weight is read as 1 to 10. For example, 0 reads as 1 and 25 reads as
  /// 10.
  /// </summary>
  public int AIBeatWeight { get { return Mathf.Clamp(m_beatWeight, 1, 10); } }

  [SerializeField]
  protected float m_aiPower = 1.0f;
  public float AIPower
  {
    get { return m_aiPower; }
  }

  [SerializeField]
  protected float m_aiScale = 1.0f;
  public float AIScale
  {
    get { return m_aiScale; }
  }

  [SerializeField]
  protected float m_sightRange = 15.0f;
  public float SightRange
  {
    get { return m_sightRange; }
  }

  [SerializeField]
  protected float m_sightRangeHysteresis = 5.0f;
  public float SightRangeHysteresis
  {
    get { return m_sightRangeHysteresis; }
  }

  [SerializeField]
  protected bool m_politeCombat = true;

  // All AI controllers can override their default proxies
  [SerializeField]
  protected CombatProxy m_defaultProxy;
  protected List<CombatProxy> m_defaultProxyOverrides = new List<CombatProxy>();

  // Override of the glory camera duration
  [SerializeField]
  protected float m_gloryCameraDurationOverride = 0;

  public float? GloryCameraDurationOverride
  {
    // Zero or a negative value means no override, and the property returns null rather than a
    // duration.
    get { return m_gloryCameraDurationOverride > 0 ? m_gloryCameraDurationOverride : (float?) null; }
  }

  [SerializeField]
  protected CombatSourceInfo m_combatSourcePrimary;

  [SerializeField]
  protected CombatSourceInfo m_combatSourceSecondary;

  [SerializeField]
  protected CombatSourceInfo m_combatSourceTertiary;

  [SerializeField]
  protected int m_defence = 0;

  // Allows passive critters to fight as controlled heroes.
  protected bool m_passive = false;
  public bool Passive
  {
    get { return m_passive; }
    set { m_passive = value; }
  }

  // Gets the creature type from the Creature component
  public override CreatureType CreatureType
  {
    get
    {
      Creature creature = GetComponent<Creature>();
      if (creature != null)
      {
        return creature.CreatureType;
      }
      else
      {
        // Without a Creature component the controller reports NONE. That also selects the NONE
        // faction data in Start.
        return CreatureType.NONE;
      }
    }
  }

  public int ForceUnblockable; // forces creatures able to block attacks into being unable to block

  protected AIManager.AIManagerData m_aiData;
  public AIManager.AIManagerData AIData
  {
    get { return m_aiData; }
  }

  public CombatProxy DefaultProxy
  {
    // Uses the last assigned override if there is one, otherwise the default
    get { return m_defaultProxyOverrides.Count > 0 ? m_defaultProxyOverrides.Last() : m_defaultProxy; }
  }

  protected Targetable m_target = null;
  public Targetable Target
  {
    get { return m_target; }
    set
    {
      // Setting the same target again does nothing, so the combatant is not registered twice with
      // the AIManager.
      if (!ReferenceEquals(m_target, value))
      {
        if (PoliteCombat)
        {
          // The old target is unregistered before the swap and the new one registered after, so
          // the AIManager never lists this controller under two targets.
          if (!ReferenceEquals(m_target, null))
          {
            AIManager.Instance.RemoveCombatant(m_target, this);
          }

          m_target = value;

          if (!ReferenceEquals(m_target, null))
          {
            AIManager.Instance.AddCombatant(m_target, this);
          }
        }
        else
        {
          m_target = value;
        }
      }
    }
  }

  protected Transform m_destination = null;
  public Transform Destination
  {
    get { return m_destination; }
    set { m_destination = value; }
  }

  // Allows AI brain to request permission from their controller to attack the the target they have chosen.
  // Behaviour which routinely wants to attack should check this state and return early if its set to false.
  protected bool m_canAttackTarget = false;
  public bool CanAttackTarget
  {
    get { return m_canAttackTarget; }
    set { m_canAttackTarget = value; }
  }

  public bool PoliteCombat
  {
    // Any non-zero disable count turns polite combat off, even when it is enabled in the
    // inspector.
    get { return m_politeCombat && m_disablePoliteCombat == 0; }
  }

  protected int m_disablePoliteCombat = 0;
  public int DisablePoliteCombat
  {
    get { return m_disablePoliteCombat; }
    set
    {
      // Polite state is read before and after the count changes. The AIManager registration only
      // moves when the effective state flips, e.g. going from 1 to 2 changes nothing.
      bool polite = PoliteCombat;
      m_disablePoliteCombat = value;

      // With no target there is nothing registered, so only the state changes.
      if (m_target != null && PoliteCombat != polite)
      {
        // Change polite state on target
        if (polite)
        {
          AIManager.Instance.RemoveCombatant(m_target, this);
        }
        else
        {
          AIManager.Instance.AddCombatant(m_target, this);
        }
      }
    }
  }

  protected override void Start()
  {
    base.Start();
    // Faction data depends on the Creature component's type. It is fetched once at start, so a
    // later change of type is not picked up.
    m_aiData = AIManager.Instance.GetFactionAIData(CreatureType);
  }

  //
  // ICombatEffectContainer
  //

  public override CombatSourceInfo GetCombatSourceInfo(CombatSource a_combatSource)
  {
    switch (a_combatSource)
    {
      case CombatSource.Primary:
        return m_combatSourcePrimary;
      case CombatSource.Secondary:
        return m_combatSourceSecondary;
      case CombatSource.Tertiary:
        return m_combatSourceTertiary;
      default:
        // Only the three listed sources are stored here, and any other value throws.
        throw new System.NotSupportedException();
    }
  }

  //
  // CombatTarget
  //

  public override float ApplyDefences(float a_damage)
  {
    // Damage under 1 is returned untouched, so zero and fractional damage are not raised to 1.
    if (a_damage >= 1.0f)
    {
      // Defence never lowers a hit of 1 or more below 1, so armour cannot fully cancel it.
      // Example: damage 5 with defence 8 gives 1; damage 12 gives 4.
      a_damage = Mathf.Max(1.0f, a_damage - m_defence);
    }

    return a_damage;
  }

  // For enemies that are critters, we might want them to have their own default proxy overrides for some sufficiently complex
  // combat behaviour.  Ie the spider competition which compares seduced critters to critter lures...
  public void AddDefaultProxyOverride(CombatProxy a_proxy)
  {
    m_defaultProxyOverrides.Add(a_proxy);
  }

  public void RemoveDefaultProxyOverride(CombatProxy a_proxy)
  {
    // Only the first matching entry is removed, so a proxy added twice needs two removals.
    m_defaultProxyOverrides.Remove(a_proxy);
  }
}
