/*
 * Reports the player's grid position on the map, and the slot they are moving to. When the player
 * is not moving, the next position equals the current one, and both are Vector2.zero when there is
 * no map or selected slot.
 */
using UnityEngine;

public class GameVector2s : MonoBehaviour
{
	public Vector2 PlayerPosition
	{
		get
		{
			return Map.Instance == null || Map.Instance.LastSelectedSlot == null ? Vector2.zero : Map.Instance.LastSelectedSlot.GridPosition;
		}
	}
	
	public Vector2 PlayerNextPosition
	{
		get
		{
			if (Map.Instance != null && Map.Instance.MovingToSlot != null)
			{
				return Map.Instance.MovingToSlot.GridPosition;
			}
			
			return PlayerPosition;
		}
	}
}
