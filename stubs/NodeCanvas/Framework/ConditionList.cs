// Stand-in for NodeCanvas's ConditionList: all (or any) of its conditions must pass.
using System;
using System.Collections.Generic;
using System.Linq;

namespace NodeCanvas.Framework
{
    [Serializable]
    public class ConditionList : ConditionTask
    {
        public enum ConditionsCheckMode
        {
            AllTrueRequired,
            AnyTrueSuffice
        }

        public ConditionsCheckMode checkMode;
        public List<ConditionTask> conditions = new List<ConditionTask>();

        public bool allTrueRequired { get { return checkMode == ConditionsCheckMode.AllTrueRequired; } }

        protected override string info
        {
            get
            {
                if (conditions.Count == 0) { return "No Conditions"; }
                return string.Join(allTrueRequired ? "\nAnd " : "\nOr ", conditions.Where(c => c != null).Select(c => c.summaryInfo));
            }
        }

        /// <summary>
        /// Inactive conditions count as passed, so an empty list passes.
        /// </summary>
        protected override bool OnCheck()
        {
            int passed = 0;
            foreach (var condition in conditions)
            {
                if (condition == null || !condition.isActive)
                {
                    passed++;
                }
                else if (condition.CheckCondition(agent, blackboard, nestedBlackboards))
                {
                    if (!allTrueRequired) { return true; }
                    passed++;
                }
                else if (allTrueRequired)
                {
                    return false;
                }
            }
            return passed == conditions.Count;
        }
    }
}
