using UnityEngine;

/// <summary>
/// Root of the settings screens' UI.
/// </summary>
public class SettingsUI : MonoBehaviour
{
}
