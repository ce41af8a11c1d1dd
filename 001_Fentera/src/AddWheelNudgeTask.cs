/*
 * Action task that adds a configured number of nudges, 1 by default, to the wheel component on the
 * wheel spin container, then ends.
 */
using UnityEngine;
using NodeCanvas.Framework;
using NodeCanvas.BehaviourTrees;
using ParadoxNotion.Design;

[Name("Add Wheel Nudge")]
[Category("Wheel")]
public class AddWheelNudgeTask : ActionTask
{
    [SerializeField][HideInInspector] public BBParameter<int> m_amount = 1;

    protected override void OnExecute()
    {
        CardContainer container = DeckManager.Instance.WheelSpinContainer;
        WheelOfFortune wheel = container.GetComponent<WheelOfFortune>();
        // The amount is added to the remaining nudges, not assigned.
        wheel.NudgesLeft += m_amount.value;

        EndAction();
    }

    protected override string info
    {
        get { return "Add Wheel Nudge\n(while mini-game is running)"; }
    }
}
