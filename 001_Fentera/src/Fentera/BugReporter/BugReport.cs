/*
 * Bug report contents: title, description and email, a UserData map, the screenshot, log and save
 * paths, and the report type; reference fields stay null until assigned.
 */
using System.Collections.Generic;

namespace Fentera.BugReporter
{
	public struct BugReport
	{
		public string Title;

		public string Description;

		public string Email;

		public Dictionary<string, string> UserData;

		public string ScreenshotPath;

		public string LogPath;

		public string SaveFilePath;

		public BugReportType Type;
	}
}
