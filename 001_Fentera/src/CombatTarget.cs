using UnityEngine;

/// <summary>
/// What a combat effect is applied to: a targetable, or a point in the world.
/// </summary>
public struct CombatTarget
{
	private Targetable m_targetable;
	private Vector3 m_position;

	public CombatTarget(Targetable a_targetable)
	{
		m_targetable = a_targetable;
		m_position = a_targetable != null ? a_targetable.transform.position : Vector3.zero;
	}

	public CombatTarget(Vector3 a_position)
	{
		m_targetable = null;
		m_position = a_position;
	}

	/// <summary>
	/// Null when the target is a point.
	/// </summary>
	public Targetable Targetable
	{
		get { return m_targetable; }
	}

	/// <summary>
	/// The targetable's current position, or the point.
	/// </summary>
	public Vector3 Position
	{
		get { return m_targetable != null ? m_targetable.transform.position : m_position; }
	}
}
