/*
 * Transition with a skip flag, a proceed flag and a timed wait enumerator.
 */
using System.Collections;

public interface ITransition
{
	bool Skip { get; }

	IEnumerator WaitForSeconds(float a_time);

	bool CanProceed { get; }
}
