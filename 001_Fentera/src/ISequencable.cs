/*
 * Sequence step started with Begin, which is given a callback.
 */
using System;

public interface ISequencable
{
	void Begin(Action a_callback);
}
