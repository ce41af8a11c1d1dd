using System;
using System.Collections.Generic;

namespace Fentera.Data
{
    [Serializable]
    public class TrialData
    {
        /// <summary>
        /// Null when the trial has no success outcome.
        /// </summary>
        public TrialOutcomeData SuccessOutcomeData;

        /// <summary>
        /// Null when the trial has no failure outcome.
        /// </summary>
        public TrialOutcomeData FailureOutcomeData;
    }
}
