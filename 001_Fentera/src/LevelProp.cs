using UnityEngine;

/// <summary>
/// A prop prefab that a combat task places in the level as the fight's quest object.
/// </summary>
public class LevelProp : MonoBehaviour
{
}
