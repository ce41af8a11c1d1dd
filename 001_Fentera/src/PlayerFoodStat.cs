/// <summary>
/// The player's food. Travelling eats it, and the player starves when it has run out.
/// </summary>
public class PlayerFoodStat : PlayerIntStat
{
}
