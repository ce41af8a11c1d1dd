/*
 * Float stat that also takes an offset and a multiplier, each set with a callback and a modifier
 * source.
 */
using System;
using NodeCanvas.Framework;

public interface IModifiableFloatStat : IStat<float>
{
	void SetOffset(float a_value, Action<Agent> a_callback, IStatModSource a_source);

	void SetMultiplier(float a_value, Action<Agent> a_callback, IStatModSource a_source);

	float GetOffset();

	float GetMultiplier();
}
