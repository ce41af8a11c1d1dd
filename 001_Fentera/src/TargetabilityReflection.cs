/// <summary>
/// How strongly a target's running action repels attacks; a target repels an attack when its
/// repellent amount is above the level given.
/// </summary>
public enum TargetabilityReflection
{
    None = 0
}
