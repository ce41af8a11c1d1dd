/*
 * Configures one attack and answers queries from the combat code. Range, Angle, SlideTime,
 * SlideCurve and Stage fall back to the PlayerCombatTier in a parent when the attack leaves them
 * unset. As an ICombatEffectContainer, it exposes the owning Controller's targetable, model and
 * effect set, plus the CombatEffect children under m_effects or this transform. The tier and
 * effects lookups are cached on first use, so reparenting later is not picked up. Use and
 * ResetLastTime stamp the last-used time, and Hit forwards first hits to OnHit.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One attack of the player's combat set: its animation and timing (frames at 30 per second), how
/// it slides to its target, its trail and hit effects, which attacks may follow it, and the effects
/// it applies.
/// </summary>
public class PlayerCombatAttack : MonoBehaviour, ICombatEffectContainer
{
	#region Types

	public delegate void AttackTargetDelegate(PlayerCombatAttack a_attack, Targetable a_target);

	#endregion Types

	#region Inspector Variables

	[SerializeField] private string m_animation;
	[SerializeField] private string m_outAnimation;

	[SerializeField] private float m_range;
	[SerializeField] private float m_angle;
	[SerializeField] private float m_idealSeparation = 1.0f;
	[SerializeField] private float m_animMoveDistance;

	[SerializeField] private float m_slideTime;
	[SerializeField] private float m_slideSeparation;
	[SerializeField] private AnimationCurve m_slideCurve;
	[SerializeField] private bool m_useMoveAsSlide;
	[SerializeField] private AnimationCurve m_lerpCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
	[SerializeField] private int m_moveStartFrame;
	[SerializeField] private int m_moveFrames;
	[SerializeField] private int m_turnStartFrame;
	[SerializeField] private int m_turnFrames = 3;

	[SerializeField] private bool m_multiHit;
	[SerializeField] private bool m_specialInput;
	[SerializeField] private float m_specialInputTargetRange = 5.0f;
	[SerializeField] private float m_specialInputTargetAngle = 60.0f;

	[SerializeField] private string m_trailStart = "trail_start";
	[SerializeField] private string m_trailStop = "trail_stop";
	[SerializeField] private string m_effectHitEvent = "hit";
	[SerializeField] private bool m_useShieldForTrail;

	[SerializeField] private PlayerCombatAttack[] m_transitions = new PlayerCombatAttack[0];
	[SerializeField] private PlayerCombatAttack[] m_tierTransitions = new PlayerCombatAttack[0];

	[SerializeField] private Transform m_effects;
	[SerializeField] private CombatSource m_combatSource = CombatSource.Primary;
	[SerializeField] private CombatCategory m_category = CombatCategory.LightMelee;
	[SerializeField] private bool m_isBlockable = true;
	[SerializeField] private bool m_isInterceptable = true;
	[SerializeField] private bool m_ignoreBlock;

	#endregion

	#region Member Variables

	private PlayerCombatTier m_tier;
	private bool m_tierSearched;
	private Controller m_controller;
	private CombatEffect[] m_cachedCombatEffects;
	/// <summary>
	/// float.MinValue compares older than any Time.time stamp, so an attack that was never used
	/// counts as least recently used.
	/// </summary>
	private float m_lastTime = float.MinValue;
	private AttackTargetDelegate m_onHit;

	#endregion

	#region Properties

	public string Animation { get { return m_animation; } }
	public string OutAnimation { get { return m_outAnimation; } }

	/// <summary>
	/// Search range; the tier's when the attack sets none.
	/// </summary>
	public float Range { get { return m_range > 0.0f || Tier == null ? m_range : Tier.Range; } }
	/// <summary>
	/// Same fallback as Range: zero or less means use the tier's value, so 0 with a tier angle of
	/// 90 gives 90. With no tier, the raw value is returned, even if it is 0.
	/// </summary>
	public float Angle { get { return m_angle > 0.0f || Tier == null ? m_angle : Tier.Angle; } }
	public float IdealSeparation { get { return m_idealSeparation; } }
	public float AnimMoveDistance { get { return m_animMoveDistance; } }

	/// <summary>
	/// Same zero-means-inherit rule as Range and Angle.
	/// </summary>
	public float SlideTime { get { return m_slideTime > 0.0f || Tier == null ? m_slideTime : Tier.SlideTime; } }
	public float SlideSeparation { get { return m_slideSeparation; } }
	public AnimationCurve SlideCurve
	{
		get
		{
			// A curve with no keys counts as unset. In that case the tier's curve is used, or the
			// linear lerp curve for an attack with no tier.
			if (m_slideCurve != null && m_slideCurve.length > 0)
			{
				return m_slideCurve;
			}
			return Tier != null ? Tier.SlideCurve : m_lerpCurve;
		}
	}
	public bool UseMoveAsSlide { get { return m_useMoveAsSlide; } }
	public AnimationCurve LerpCurve { get { return m_lerpCurve; } }
	public int MoveStartFrame { get { return m_moveStartFrame; } }
	public int MoveFrames { get { return m_moveFrames; } }
	public int TurnStartFrame { get { return m_turnStartFrame; } }
	public int TurnFrames { get { return m_turnFrames; } }

	public bool MultiHit { get { return m_multiHit; } }
	public bool SpecialInput { get { return m_specialInput; } }
	public float SpecialInputTargetRange { get { return m_specialInputTargetRange; } }
	public float SpecialInputTargetAngle { get { return m_specialInputTargetAngle; } }

	public string TrailStart { get { return m_trailStart; } }
	public string TrailStop { get { return m_trailStop; } }
	public string EffectHitEvent { get { return m_effectHitEvent; } }
	public bool UseShieldForTrail { get { return m_useShieldForTrail; } }

	/// <summary>
	/// The tier this attack belongs to; null for attacks outside the tiers (stun, finishers, ...).
	/// </summary>
	public PlayerCombatTier Tier
	{
		get
		{
			// A separate searched flag is needed because null is a valid answer; without it, every
			// read on an untiered attack would search the parents again.
			if (!m_tierSearched)
			{
				m_tier = GetComponentInParent<PlayerCombatTier>();
				m_tierSearched = true;
			}
			return m_tier;
		}
	}

	/// <summary>
	/// When the attack was last used.
	/// </summary>
	public float LastTime { get { return m_lastTime; } }

	public bool IsValid
	{
		// An attack on an inactive or disabled object, or with no animation name, is not usable.
		get { return isActiveAndEnabled && !string.IsNullOrEmpty(m_animation); }
	}

	/// <summary>
	/// Attacks with transitions may only be followed by those attacks.
	/// </summary>
	public bool HasTransitions
	{
		get { return m_transitions != null && m_transitions.Length > 0; }
	}

	/// <summary>
	/// Called on the first hit of each use of the attack.
	/// </summary>
	public AttackTargetDelegate OnHit
	{
		get { return m_onHit; }
		set { m_onHit = value; }
	}

	#endregion

	#region ICombatEffectContainer

	public Targetable Source
	{
		// Each of these returns null when no Controller is found in the parents.
		get { return Controller != null ? Controller.Targetable : null; }
	}

	public Model Model
	{
		get { return Controller != null ? Controller.Model : null; }
	}

	public EffectSet EffectSet
	{
		get { return Controller != null ? Controller.EffectSet : null; }
	}

	public CombatEffect[] CombatEffects
	{
		get
		{
			if (m_cachedCombatEffects == null)
			{
				// Uses this attack's own transform when m_effects is unset.
				m_cachedCombatEffects = ObjectUtils.GetChildren<CombatEffect>(m_effects != null ? m_effects : transform).ToArray();
			}
			return m_cachedCombatEffects;
		}
	}

	public CombatSourceInfo CombatSourceInfo
	{
		get { return CombatUtils.GetCombatSourceInfo(Source, m_combatSource); }
	}

	public CombatCategory Category { get { return m_category; } }
	/// <summary>
	/// Attacks with no tier report CombatStage.Start.
	/// </summary>
	public CombatStage Stage { get { return Tier != null ? Tier.CombatStage : CombatStage.Start; } }
	public bool IsBlockable { get { return m_isBlockable; } }
	public bool IsInterceptable { get { return m_isInterceptable; } }
	public bool IgnoreBlock { get { return m_ignoreBlock; } }

	#endregion

	#region Public Functions

	public bool CanTransitionTo(PlayerCombatAttack a_attack)
	{
		// Example: with transitions {B}, only B is allowed next; with an empty list, any attack is
		// allowed.
		return !HasTransitions || m_transitions.Contains(a_attack);
	}

	public bool CanTierTransitionTo(PlayerCombatAttack a_attack)
	{
		// Same open-when-empty rule applied to m_tierTransitions, with a null array also counting
		// as empty.
		return m_tierTransitions == null || m_tierTransitions.Length == 0 || m_tierTransitions.Contains(a_attack);
	}

	public void Use()
	{
		// Time.time is scaled game time in seconds, so the stamp stops advancing while the game is
		// paused with a zero time scale.
		m_lastTime = Time.time;
	}

	/// <summary>
	/// Forgets when the attack was used, so it is offered first again.
	/// </summary>
	public void ResetLastTime()
	{
		m_lastTime = float.MinValue;
	}

	public void Hit(Targetable a_target, bool a_firstHit)
	{
		// Later hits of a multi-hit use arrive with a_firstHit false and are ignored here; the
		// caller decides which hit is first.
		if (a_firstHit && m_onHit != null)
		{
			m_onHit(this, a_target);
		}
	}

	#endregion

	#region Private Functions

	private Controller Controller
	{
		get
		{
			// Searches the parents again on every access while none has been found, unlike Tier,
			// which searches only once.
			if (m_controller == null)
			{
				m_controller = GetComponentInParent<Controller>();
			}
			return m_controller;
		}
	}

	#endregion
}
