namespace Fentera
{
    /// <summary>
    /// Follows CardEventOnEquipmentCardEquipped; failed triggers are not shown.
    /// </summary>
    public class SimpleEventOnEquipmentCardEquipped : CardEvent
    {
        protected override bool ShowFailedTriggers { get { return false; } }
    }
}
