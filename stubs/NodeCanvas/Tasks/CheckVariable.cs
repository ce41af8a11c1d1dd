// Stand-in for NodeCanvas's stock CheckVariable<T> condition: true when a blackboard variable equals a value.
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.Conditions
{
    [Category("✫ Blackboard")]
    public class CheckVariable<T> : ConditionTask
    {
        [BlackboardOnly]
        public BBParameter<T> valueA = new BBParameter<T>();
        public BBParameter<T> valueB = new BBParameter<T>();

        protected override string info
        {
            get { return valueA + " == " + valueB; }
        }

        protected override bool OnCheck()
        {
            return Equals(valueA.value, valueB.value);
        }
    }
}
