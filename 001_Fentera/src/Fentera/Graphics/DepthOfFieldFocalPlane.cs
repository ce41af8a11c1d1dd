namespace Fentera.Graphics
{
	/// <summary>
	/// How deep the player camera's depth of field is, from the shallowest to the deepest focus.
	/// </summary>
	public enum DepthOfFieldFocalPlane
	{
		VeryShallow,
		Shallow,
		Regular,
		Deep,
		VeryDeep
	}
}
