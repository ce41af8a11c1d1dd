/*
 * Integer stat with an offset and an integer multiplier, each set with a callback and a modifier
 * source.
 */
using System;
using NodeCanvas.Framework;

public interface IModifiableIntStat : IStat<int>
{
	void SetOffset(int a_value, Action<Agent> a_callback, IStatModSource a_source);

	void SetMultiplier(int a_value, Action<Agent> a_callback, IStatModSource a_source);

	int GetOffset();

	int GetMultiplier();
}
