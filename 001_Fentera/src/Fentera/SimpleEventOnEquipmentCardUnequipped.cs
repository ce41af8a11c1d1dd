namespace Fentera
{
    /// <summary>
    /// Follows CardEventOnEquipmentCardUnequipped; failed triggers are not shown.
    /// </summary>
    public class SimpleEventOnEquipmentCardUnequipped : CardEvent
    {
        protected override bool ShowFailedTriggers { get { return false; } }
    }
}
