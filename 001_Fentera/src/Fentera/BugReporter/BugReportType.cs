/*
 * Whether a report was made by a user or generated automatically; user is 0.
 */
namespace Fentera.BugReporter
{
	public enum BugReportType
	{
		UserGenerated,
		AutomaticallyGenerated
	}
}
