// Stand-in for NodeCanvas's stock SetBoolean action: sets, clears or toggles a blackboard bool.
using NodeCanvas.Framework;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.Actions
{
    [Category("✫ Blackboard")]
    public class SetBoolean : ActionTask
    {
        public enum BoolSetModes
        {
            False = 0,
            True = 1,
            Toggle = 2
        }

        [RequiredField]
        [BlackboardOnly]
        public BBParameter<bool> boolVariable;
        public BoolSetModes setTo = BoolSetModes.True;

        protected override string info
        {
            get { return setTo == BoolSetModes.Toggle ? "Toggle " + boolVariable : "Set " + boolVariable + " to " + setTo; }
        }

        protected override void OnExecute()
        {
            boolVariable.value = setTo == BoolSetModes.Toggle ? !boolVariable.value : setTo == BoolSetModes.True;
            EndAction(true);
        }
    }
}
