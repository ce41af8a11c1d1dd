using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Name("Wheel Spin Difficulty")]
[Category("Wheel")]
public class WheelSpinDifficultyTask : ActionTask
{
    /// <summary>
    /// Steps added to the difficulty of the wheel held on the wheel spin container (negative makes
    /// it easier), so this is meaningful only while that mini-game is running.
    /// </summary>
    [SerializeField][HideInInspector] public BBParameter<int> m_amount = 1;

    protected override void OnExecute()
    {
        CardContainer container = DeckManager.Instance.WheelSpinContainer;
        WheelOfFortune wheel = container.GetComponent<WheelOfFortune>();
        wheel.DifficultyOffset += m_amount.value;

        EndAction();
    }

    protected override string info
    {
        get { return "Wheel Spin Difficulty " + (m_amount.value >= 0 ? "+" : string.Empty) + m_amount + "\n(while mini-game is running)"; }
    }
}
