using UnityEngine;

namespace Fentera.BugReporter
{
    /// <summary>
    /// Sends bug reports somewhere they can be read. One report at a time: CanSubmit is false while
    /// a report is still going out, and one of the two callbacks is raised when it is done.
    /// </summary>
    public interface IBugReporterService
    {
        bool CanSubmit { get; }

        System.Action OnReportFailed { get; set; }
        System.Action OnReportSucceeded { get; set; }

        /// <summary>
        /// Call before SubmitBug; a_rootBehaviour runs the service's coroutines.
        /// </summary>
        void Initialize(MonoBehaviour a_rootBehaviour);

        void SubmitBug(BugReport a_bugReport);
    }
}
