using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Name("Pendulum Replay")]
[Category("Pendulum")]
public class PendulumReplayTask : ActionTask
{
    /// <summary>
    /// Offers a replay of the pendulum in the scene, its swing changed by the offsets, so this is
    /// meaningful only while that mini-game is running (it answers the pendulum's replay event).
    /// </summary>
    [SerializeField][HideInInspector] public BBParameter<int> m_difficultyOffset = 0;
    [SerializeField][HideInInspector] public BBParameter<float> m_timeOffset = 0.0f;

    protected override void OnExecute()
    {
        Pendulum pendulum = Object.FindObjectOfType<Pendulum>();
        pendulum.Replay = new PendulumReplay { DifficultyOffset = m_difficultyOffset.value, TimeOffset = m_timeOffset.value };

        EndAction();
    }

    protected override string info
    {
        get { return "Pendulum Replay " + (m_difficultyOffset.value >= 0 ? "+" : string.Empty) + m_difficultyOffset + "\n(while mini-game is running)"; }
    }
}
