/*
 * Pair of ranges: card weapon-speed bounds and the attack-speed bounds they map to.
 */
using UnityEngine;

[System.Serializable]
public class WeaponProperties
{
	public Vector2 WeaponSpeedRange;
	public Vector2 AttackSpeedRange;
}
