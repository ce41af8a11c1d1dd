// Stand-in for InControl's PlayerTwoAxisAction: X and Y made from four player actions (negative and positive of each axis).
namespace InControl
{
    public class PlayerTwoAxisAction : TwoAxisInputControl
    {
        private readonly PlayerAction m_negativeX;
        private readonly PlayerAction m_positiveX;
        private readonly PlayerAction m_negativeY;
        private readonly PlayerAction m_positiveY;

        internal PlayerTwoAxisAction(PlayerAction a_negativeX, PlayerAction a_positiveX, PlayerAction a_negativeY, PlayerAction a_positiveY)
        {
            m_negativeX = a_negativeX;
            m_positiveX = a_positiveX;
            m_negativeY = a_negativeY;
            m_positiveY = a_positiveY;
        }

        internal void Update()
        {
            Commit(m_positiveX.Value - m_negativeX.Value, m_positiveY.Value - m_negativeY.Value);
        }
    }
}
