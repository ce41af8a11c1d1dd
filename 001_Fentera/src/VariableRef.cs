/*
 * Pairs a getter delegate and a setter delegate so a value can be read and written indirectly.
 */
using System;

public class VariableRef<T>
{
	public VariableRef(Func<T> a_getter, Action<T> a_setter)
	{
		Get = a_getter;
		Set = a_setter;
	}

	public Func<T> Get { get; private set; }
	public Action<T> Set { get; private set; }
}
