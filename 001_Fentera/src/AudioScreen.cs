/*
 * Settings screen type that adds nothing to what SettingsScreen provides.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioScreen : SettingsScreen
{
}
