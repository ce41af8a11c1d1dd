/*
 * Holds the tuning for a reflect move and, on Use, records the time and hands itself to the combat
 * component of the PlayerController found above the parent at Start.
 */
using UnityEngine;

public class PlayerCombatReflect : MonoBehaviour
{
	[SerializeField] private CombatSource m_combatSource;
	[SerializeField] private Vector2 m_angle;
	[SerializeField] private string m_animation;
	[SerializeField] private int m_turnStartFrame;
	[SerializeField] private int m_turnFrames = 3;

	private PlayerController m_controller;
	private float m_lastTime;

	public CombatSource CombatSource => m_combatSource;
	public Vector2 Angle => m_angle;
	public string Animation => m_animation;
	public int TurnStartFrame => m_turnStartFrame;
	public int TurnFrames => m_turnFrames;
	public float LastTime => m_lastTime;

	private void Start()
	{
		m_controller = transform.parent.GetParent<PlayerController>();
	}

	public void Use()
	{
		// The time is stored before the handler runs, so LastTime is already current inside
		// OnReflectUsed.
		m_lastTime = Time.time;
		m_controller.Combat.OnReflectUsed(this);
	}
}
