/*
 * Component that carries one stat change, its source and, in the generic subclass, its diff. Stats
 * add one per change and destroy it when the change is done.
 */
using UnityEngine;

public abstract class StatModification : MonoBehaviour
{
	private IStatModSource m_source;

	protected StatModification()
	{
	}

	public IStatModSource Source
	{
		get { return m_source; }
	}

	protected void Init(IStatModSource a_source)
	{
		m_source = a_source;
	}
}

public abstract class StatModification<T> : StatModification
{
	T m_diff;

	protected StatModification()
	{

	}

	public T Diff
	{
		get { return m_diff; }
		set { m_diff = value; }
	}

	public void Init(T a_diff, IStatModSource a_source)
	{
		Init(a_source);
		m_diff = a_diff;
	}
}
