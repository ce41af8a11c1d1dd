/*
 * Advances the enumerator one step and returns whether it produced another value.
 */
using System.Collections;
using UnityEngine;

public class QuickCoroutine
{
	public static bool Process(IEnumerator a_enumerator, bool a_quick)
	{
		bool wait = a_enumerator.MoveNext();
		return wait;
    }
}
