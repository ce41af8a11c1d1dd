/*
 * Four wind levels in rising order; None comes first and is the enum's default value.
 */
namespace Fentera.EnvironmentalStates
{
    public enum EnvironmentStateWindAmount
    {
        None,
        Low,
        Medium,
        High,
    }
}
