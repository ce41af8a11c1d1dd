/*
 * A component that stores one CombatObjectiveThief.ThiefData value through ValueTypeAgent's Get
 * and Set.
 */
using UnityEngine;

public class ThiefDataAgent : ValueTypeAgent<CombatObjectiveThief.ThiefData>
{
}
