using UnityEngine;

/// <summary>
/// A test that an owner (usually an action) runs before it begins or to decide when it ends.
/// </summary>
public abstract class Condition : MonoBehaviour
{
	private IConditionOwner m_owner;

	/// <summary>
	/// The closest condition owner above this condition; null if it has none.
	/// </summary>
	public IConditionOwner Owner
	{
		get
		{
			if (m_owner == null)
			{
				m_owner = FindOwner();
			}
			return m_owner;
		}
	}

	/// <summary>
	/// How the condition uses the actor's active stimulus: None conditions ignore it, Exclusive
	/// ones only pass while a stimulus is offered.
	/// </summary>
	public virtual Stimulus.Mode StimulusMode
	{
		get { return Stimulus.Mode.None; }
	}

	protected virtual void Start()
	{
		m_owner = FindOwner();
	}

	public abstract bool Check();

	private IConditionOwner FindOwner()
	{
		Transform current = transform;
		while (current != null)
		{
			IConditionOwner owner = current.GetComponent<IConditionOwner>();
			if (owner != null)
			{
				return owner;
			}
			current = current.parent;
		}
		return null;
	}
}
