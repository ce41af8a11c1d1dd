/// <summary>
/// The outcomes of the pendulum, which are the chance types of the zone the beam stops on.
/// </summary>
public static class PendulumResult
{
    public const ChanceType HugeSuccess = ChanceType.HugeSuccess;
    public const ChanceType Success = ChanceType.Success;
    public const ChanceType Failure = ChanceType.Failure;
    public const ChanceType HugeFailure = ChanceType.HugeFailure;
}
