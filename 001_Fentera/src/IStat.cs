/*
 * Generic stat: an Active flag, Get, and Set with a callback and a modifier source.
 */
using System;
using NodeCanvas.Framework;

public interface IStat<T>
{
	bool Active { get; }
	void Set(T a_value, Action<Agent> a_callback, IStatModSource a_source);

	T Get();
}
