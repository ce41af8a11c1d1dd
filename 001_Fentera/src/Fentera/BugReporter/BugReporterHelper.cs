/*
 * Drains BugReporter.BugReportQueue one report at a time from Update. It submits the next report
 * only after the service has reported success or failure for the previous one and reports that it
 * CanSubmit.
 */
using UnityEngine;

namespace Fentera.BugReporter
{
    public class BugReporterHelper : MonoBehaviour
    {
        private IBugReporterService m_bugReporterService;
        private bool m_currentlyUploadingBugReport;

        public void Initialize(IBugReporterService a_bugReporter)
        {
            m_bugReporterService = a_bugReporter;
        }

        private void Update()
        {
            if (m_currentlyUploadingBugReport)
            {
                return;
            }

            if (BugReporter.BugReportQueue.Count > 0 && m_bugReporterService.CanSubmit)
            {
                m_currentlyUploadingBugReport = true;

                // Add a hook to reset the 'm_currentlyUploadingBugReport' field
                // once we know the report has been sent
                System.Action successOrFailHandler = null;
                // Declared as null first so the lambda can refer to itself. It then unsubscribes
                // from both events after whichever one fires, leaving no handler behind for later
                // submissions.
                successOrFailHandler = () =>
                {
                    m_bugReporterService.OnReportSucceeded -= successOrFailHandler;
                    m_bugReporterService.OnReportFailed -= successOrFailHandler;

                    m_currentlyUploadingBugReport = false;
                };
                m_bugReporterService.OnReportSucceeded += successOrFailHandler;
                m_bugReporterService.OnReportFailed += successOrFailHandler;
            
                // Initialize receives this helper before every SubmitBug.
                m_bugReporterService.Initialize(this);
                m_bugReporterService.SubmitBug(BugReporter.BugReportQueue.Dequeue());
            }
        }
    }
}
