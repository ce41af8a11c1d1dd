using UnityEngine;

/// <summary>
/// The 2D panel that shows the state of the current dice roll.
/// </summary>
public class DiceRollStatus : MonoBehaviour
{
}
