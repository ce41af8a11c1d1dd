namespace Fentera
{
    /// <summary>
    /// Fires when a step of travel is due to eat; the agent is a FloatAgent holding the amount of
    /// food to use, which listeners may change before it is eaten.
    /// </summary>
    public class CardGroupEventOnConsumeFuel : CardEvent
    {
    }
}
