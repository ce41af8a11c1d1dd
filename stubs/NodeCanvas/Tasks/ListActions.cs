// Stand-in for NodeCanvas's stock list actions (remove element, remove at index, reverse) on blackboard lists.
using System.Collections.Generic;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.Actions
{
    [Category("✫ Blackboard/Lists")]
    public class RemoveElementFromList<T> : ActionTask
    {
        [RequiredField]
        [BlackboardOnly]
        public BBParameter<List<T>> targetList;
        public BBParameter<T> targetElement;

        protected override string info { get { return "Remove " + targetElement + " From " + targetList; } }

        protected override void OnExecute()
        {
            targetList.value.Remove(targetElement.value);
            EndAction(true);
        }
    }

    [Category("✫ Blackboard/Lists")]
    public class RemoveElementIndexFromList<T> : ActionTask
    {
        [RequiredField]
        [BlackboardOnly]
        public BBParameter<List<T>> targetList;
        public BBParameter<int> targetIndex;

        protected override string info { get { return "Remove Element at " + targetIndex + " From " + targetList; } }

        protected override void OnExecute()
        {
            var list = targetList.value;
            int index = targetIndex.value;
            if (list == null || index < 0 || index >= list.Count)
            {
                EndAction(false);
                return;
            }
            list.RemoveAt(index);
            EndAction(true);
        }
    }

    [Category("✫ Blackboard/Lists")]
    public class ReverseList<T> : ActionTask
    {
        [RequiredField]
        [BlackboardOnly]
        public BBParameter<List<T>> targetList;

        protected override string info { get { return "Reverse list " + targetList; } }

        protected override void OnExecute()
        {
            targetList.value.Reverse();
            EndAction(true);
        }
    }
}
