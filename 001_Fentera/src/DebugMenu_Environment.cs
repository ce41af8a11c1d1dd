/*
 * Buttons that switch the environment state through EnvironmentStateManager.Instance, one button
 * per state. The first six pass an EnvironmentStateType value and the seven caravan buttons pass
 * an EnvironmentStateCaravanType value, so ChangeState is reached through two different overloads.
 * Each button first tests the manager instance and does nothing when that test fails.
 */
using Fentera;
using Fentera.EnvironmentalStates;

public static class DebugMenu_Environment
{
    /// <summary>
    /// All buttons here share this category, so they are grouped together under it.
    /// </summary>
    private const string k_category = "Environment";

    [Fentera.Debug("Day", "")]
    [Fentera.DebugCategory(k_category)]
    private static void ChangeStateDay()
    {
        // The instance is tested as a bool rather than compared to null; if it is a
        // UnityEngine.Object, this also rejects a destroyed manager.
        if (EnvironmentStateManager.Instance)
            EnvironmentStateManager.Instance.ChangeState(EnvironmentStateType.Day);
    }
    
    [Fentera.Debug("Morning", "")]
    [Fentera.DebugCategory(k_category)]
    private static void ChangeStateMorning()
    {
        if (EnvironmentStateManager.Instance)
            EnvironmentStateManager.Instance.ChangeState(EnvironmentStateType.Morning);
    }

    [Fentera.Debug("Night", "")]
    [Fentera.DebugCategory(k_category)]
    private static void ChangeStateNight()
    {
        if (EnvironmentStateManager.Instance)
            EnvironmentStateManager.Instance.ChangeState(EnvironmentStateType.Night);
    }
    
    [Fentera.Debug("Rain", "")]
    [Fentera.DebugCategory(k_category)]
    private static void ChangeStateRain()
    {
        if (EnvironmentStateManager.Instance)
            EnvironmentStateManager.Instance.ChangeState(EnvironmentStateType.Rain);
    }
    
    [Fentera.Debug("Sunset", "")]
    [Fentera.DebugCategory(k_category)]
    private static void ChangeStateSunset()
    {
        if (EnvironmentStateManager.Instance)
            EnvironmentStateManager.Instance.ChangeState(EnvironmentStateType.Sunset);
    }

    [Fentera.Debug("Corruption", "")]
    [Fentera.DebugCategory(k_category)]
    private static void ChangeStateCorruption()
    {
        if (EnvironmentStateManager.Instance)
            EnvironmentStateManager.Instance.ChangeState(EnvironmentStateType.Corruption);
    }

    /// <summary>
    /// Caravan states use their own enum. The labels start with "Caravan - " so they stay apart
    /// from the plain states with the same names, such as Day, Night and Sunset.
    /// </summary>
    [Fentera.Debug("Caravan - Day", "")]
    [Fentera.DebugCategory(k_category)]
    private static void ChangeStateCaravanDay()
    {
        if (EnvironmentStateManager.Instance)
            EnvironmentStateManager.Instance.ChangeState(EnvironmentStateCaravanType.Day);
    }
    
    [Fentera.Debug("Caravan - Night", "")]
    [Fentera.DebugCategory(k_category)]
    private static void ChangeStateCaravanNight()
    {
        if (EnvironmentStateManager.Instance)
            EnvironmentStateManager.Instance.ChangeState(EnvironmentStateCaravanType.Night);
    }
    
    [Fentera.Debug("Caravan - Sunset", "")]
    [Fentera.DebugCategory(k_category)]
    private static void ChangeStateCaravanSunset()
    {
        if (EnvironmentStateManager.Instance)
            EnvironmentStateManager.Instance.ChangeState(EnvironmentStateCaravanType.Sunset);
    }
    
    [Fentera.Debug("Caravan - Sunrise", "")]
    [Fentera.DebugCategory(k_category)]
    private static void ChangeStateCaravanSunrise()
    {
        if (EnvironmentStateManager.Instance)
            EnvironmentStateManager.Instance.ChangeState(EnvironmentStateCaravanType.Sunrise);
    }    
    
    [Fentera.Debug("Caravan - Overcast", "")]
    [Fentera.DebugCategory(k_category)]
    private static void ChangeStateCaravanOvercast()
    {
        if (EnvironmentStateManager.Instance)
            EnvironmentStateManager.Instance.ChangeState(EnvironmentStateCaravanType.Overcast);
    }
    
    /// <summary>
    /// Like every caravan button, this one only forwards one enum value; the manager's ChangeState
    /// decides how the switch is carried out.
    /// </summary>
    [Fentera.Debug("Caravan - Storm", "")]
    [Fentera.DebugCategory(k_category)]
    private static void ChangeStateCaravaStorm()
    {
        if (EnvironmentStateManager.Instance)
            EnvironmentStateManager.Instance.ChangeState(EnvironmentStateCaravanType.Storm);
    }
    
    [Fentera.Debug("Caravan - Eerie", "")]
    [Fentera.DebugCategory(k_category)]
    private static void ChangeStateCaravaEerie()
    {
        if (EnvironmentStateManager.Instance)
            EnvironmentStateManager.Instance.ChangeState(EnvironmentStateCaravanType.Eerie);
    }
}
