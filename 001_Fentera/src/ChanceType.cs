/// <summary>
/// Four outcomes ordered from HugeSuccess at 0 to HugeFailure at 3.
/// </summary>
public enum ChanceType
{
	HugeSuccess,
	Success,
	Failure,
	HugeFailure
}
