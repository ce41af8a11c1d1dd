/*
 * Collects automatically generated bug reports into a static queue and accepts each title only
 * once per process. The first report lazily creates a persistent helper object, which is given the
 * shared upload service and drains BugReportQueue. ReportBug itself never uploads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fentera.BugReporter
{
    public static class BugReporter
    {
        /// <summary>
        /// Shared with the helper through Initialize. This service and the queue are the only link
        /// between ReportBug and the upload.
        /// </summary>
        private static IBugReporterService s_bugReporter = new S3BugReportService();
        private static readonly HashSet<string> s_submittedTitles = new HashSet<string>();

        public static Queue<BugReport> BugReportQueue = new Queue<BugReport>();

        private static BugReporterHelper s_helper = null;

        /// <summary>
        /// Queues an automatically generated bug report, once per title each session.
        /// </summary>
        public static void ReportBug(string a_title, string a_description)
        {
            if (s_submittedTitles.Contains(a_title))
            {
                Debug.LogWarning("Not creating bug report. Already created maximum of this type this session.");
                return;
            }

            // Created before the report is queued, so the queue always has a consumer.
            // DontDestroyOnLoad keeps it alive across scene loads.
            CreateHelper();
            s_submittedTitles.Add(a_title);

            var report = new BugReport
            {
                UserData = BugReporterUtils.GetUserData(),
                LogPath = BugReporterUtils.GetLogPath(),
                ScreenshotPath = null,
                SaveFilePath = BugReporterUtils.GetSaveFilePath(),
                Title = a_title,
                Description = a_description,
                Email = "AUTOMATICALLY GENERATED",
                Type = BugReportType.AutomaticallyGenerated
            };

            BugReportQueue.Enqueue(report);
        }

        private static void CreateHelper()
        {
            if (s_helper == null)
            {
                var go = new GameObject("Bug Report Helper");
                Object.DontDestroyOnLoad(go);

                s_helper = go.AddComponent<BugReporterHelper>();
                s_helper.Initialize(s_bugReporter);
            }
        }
    }
}
