/// <summary>
/// Global-namespace struct; Fentera.BugReporter.BugReport is a separate type with this name.
/// </summary>
public struct BugReport
{
	public string Title;

	public string Link;

	public int FixedInVersion;
}
