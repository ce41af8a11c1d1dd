/// <summary>
/// Equipment that adds to one of the player's defence stats.
/// </summary>
public abstract class DefenceEquipmentRef : EquipmentRef
{
    /// <summary>
    /// The player stat this equipment's defence counts towards.
    /// </summary>
    public abstract PlayerDefenceStat Stat { get; }
}
