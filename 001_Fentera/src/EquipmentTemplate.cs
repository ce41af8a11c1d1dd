using UnityEngine;

/// <summary>
/// Base of the templates that group equipment by a shared trait.
/// </summary>
public abstract class EquipmentTemplate : MonoBehaviour
{
}
