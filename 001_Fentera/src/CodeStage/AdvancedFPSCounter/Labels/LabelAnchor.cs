/*
 * Byte-backed label position at a screen corner or edge centre, valued 0 to 5.
 */
namespace CodeStage.AdvancedFPSCounter.Labels
{
	public enum LabelAnchor : byte
	{
		UpperLeft,
		UpperRight,
		LowerLeft,
		LowerRight,
		UpperCenter,
		LowerCenter
	}
}
