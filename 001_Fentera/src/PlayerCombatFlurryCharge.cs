/*
 * Acts as the combat-effect container for a flurry charge, reporting fixed values: light melee,
 * start stage, and neither blockable nor interceptable. Source, model and effect set come from the
 * PlayerController found above this object at Start, so those members must not be read before
 * Start runs. Combat effects are the CombatEffect children, gathered on first read and cached.
 */
using UnityEngine;
using System.Linq;

public class PlayerCombatFlurryCharge : MonoBehaviour, ICombatEffectContainer
{
	[SerializeField] private CombatSource m_combatSource;
	[SerializeField] private GloryCamera m_gloryCameraPrefab;

	private PlayerController m_controller;
	private PlayerCombatTier m_tier;
	private float m_lastTime;
	private bool m_isBlockable;
	private CombatEffect[] m_cachedCombatEffects;

	public GloryCamera GloryCameraPrefab => m_gloryCameraPrefab;

	private void Start()
	{
		// The lookup starts from the parent transform, not from this object.
		m_controller = transform.parent.GetParent<PlayerController>();
	}

	// ICombatEffectContainer
	public Targetable Source { get { return m_controller.GetComponent<Targetable>(); } }
	public Model Model { get { return m_controller.Model; } }
	public EffectSet EffectSet { get { return m_controller.EffectSet; } }
	public CombatSourceInfo CombatSourceInfo { get { return CombatUtils.GetCombatSourceInfo(Source, m_combatSource); } }
	public CombatCategory Category { get { return CombatCategory.LightMelee; } }
	public CombatStage Stage { get { return CombatStage.Start; } }
	public bool IsBlockable { get { return false; } }
	public bool IsInterceptable { get { return false; } }
	public bool IgnoreBlock { get { return false; } }
	/// <summary>
	/// The child list is read only once, so CombatEffect children added later are not included.
	/// </summary>
	public CombatEffect[] CombatEffects
	{
		get
		{
			if (m_cachedCombatEffects == null)
			{
				m_cachedCombatEffects = transform.GetChildren<CombatEffect>().ToArray();
			}
			return m_cachedCombatEffects;
		}
	}
}
