/*
 * On object reset, resets the AI's spawner when it is an AISpawner that is also an AISpawnerGoal.
 */
using System;
using UnityEngine;
using Random = System.Random;

public class SkeletonQueenObjectController : ObjectController 
{
	protected override void OnObjectReset()
	{
		AI ai = GetComponent<AI>();
		if (ai != null)
		{
			var spawner = ai.Spawner as AISpawner;
			if (spawner)
			{
				AISpawnerGoal goal = ai.Spawner as AISpawnerGoal;
				if (goal != null)
				{
					goal.Reset();
				}
			}
		}
	}
}
