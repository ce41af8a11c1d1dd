/*
 * An empty component that only makes sure a UISelectable is present on its object.
 */
using UnityEngine;

[RequireComponent(typeof(UISelectable))]
public class UIGraphicsSettingsApply : MonoBehaviour
{
}
