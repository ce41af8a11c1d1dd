using UnityEngine;

/// <summary>
/// The counter move: the attack the player strikes back with after a timed counter.
/// </summary>
public class PlayerCombatCounter : MonoBehaviour
{
	[SerializeField] private PlayerCombatAttack m_attack;

	private PlayerController m_controller;
	private float m_lastTime = float.MinValue;

	public PlayerCombatAttack Attack => m_attack;
	public float LastTime => m_lastTime;

	private void Start()
	{
		m_controller = GetComponentInParent<PlayerController>();
	}

	public void Use()
	{
		m_lastTime = Time.time;
		if (m_controller != null && m_controller.Combat != null)
		{
			m_controller.Combat.OnCounterUsed(this);
		}
	}
}
