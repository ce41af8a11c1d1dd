/// <summary>
/// The player appearing in the level. The level transition tells the running spawn action what to
/// play: the showcase animation of the piece of equipment being shown, or the spawn of everything.
/// </summary>
public class ActionSpawn : Fentera.Action
{
    public const string SPAWN_WEAPON = "SpawnWeapon";
    public const string SPAWN_SHIELD = "SpawnShield";
    public const string SPAWN_HELM = "SpawnHelm";
    public const string SPAWN_ARMOR = "SpawnArmor";

    private const string k_spawnAll = "SpawnAll";

    /// <summary>
    /// Plays the showcase animation the level transition chose for the equipment being shown.
    /// </summary>
    public void SetSpawnAnims()
    {
        GameState_Level_In levelIn = Game.Instance.ActiveGameState as GameState_Level_In;
        string animation = levelIn != null ? levelIn.PlayerShowCaseAnim : null;
        if (!string.IsNullOrEmpty(animation))
        {
            Trigger(animation);
        }
    }

    /// <summary>
    /// Plays the spawn of the player with all of its equipment: the worn equipment, the blessings
    /// and curses and the utilities' modifiers are made on the player as it appears.
    /// </summary>
    public void SpawnAll()
    {
        PlayerController player = ActorController as PlayerController;
        if (player != null)
        {
            player.Inventory.CreateArmour();
            player.Inventory.CreateHelm();
            player.Inventory.CreateShield();
            player.Inventory.CreateWeapon();
            player.Inventory.CreateNonVisibleEquipment();
            player.Modifiers.CreateBlessings();
            player.Modifiers.CreateCurses();
            player.Utilities.CreateUtilityModifiers();
        }
        Trigger(k_spawnAll);
    }

    private void Trigger(string a_trigger)
    {
        Controller controller = ActorController;
        AnimatorProxy animator = controller != null ? controller.Animator : null;
        if (animator != null)
        {
            animator.Trigger(a_trigger);
        }
    }
}
