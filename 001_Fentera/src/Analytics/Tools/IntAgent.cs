/*
 * Makes ValueTypeAgent usable for int as its own class, with no members added.
 */
using UnityEngine;

	public class IntAgent : ValueTypeAgent<int>
	{
	}
