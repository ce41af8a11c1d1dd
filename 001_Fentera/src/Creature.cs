/*
 * Reads this object's creature type from its AI component's creature reference on every access.
 */
using UnityEngine;

public class Creature : MonoBehaviour
{
	public CreatureType CreatureType
	{
		get { return Ref.CreatureType; }
	}

	private CreatureRef Ref
	{
		get { return GetComponent< AI >().Ref.CreatureRef; }
	}
}
