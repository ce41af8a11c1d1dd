/*
 * Byte-backed frame rate severity: Normal 0, Warning 1, Critical 2.
 */
namespace CodeStage.AdvancedFPSCounter
{
	public enum FPSLevel : byte
	{
		Normal,
		Warning,
		Critical
	}
}
