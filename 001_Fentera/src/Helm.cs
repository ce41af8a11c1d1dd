/// <summary>
/// The player's helm; it adds to the player's helm defence.
/// </summary>
public class Helm : DefenceEquipment
{
    [System.Serializable]
    public class Data
    {
        public EquipmentCard Card;
        public HelmRef Prefab;
    }
}
