/*
 * Graph action that moves the task's card to the top or bottom of the container it is in, then
 * ends. With no card it just ends, and an m_mode outside the two members moves nothing.
 */
using ParadoxNotion.Design;
using UnityEngine;

[Category("✫ Blackboard/Card")]
[Name("Change Card Index")]
public class ChangeCardIndexTask : ActionTaskCard
{
    public enum Mode
    {
        Bottom = 1,
        Top = 2,
    }

    [SerializeField, HideInInspector]
    public Mode m_mode = Mode.Top;

    public ChangeCardIndexTask()
    {
    }

    #region Division: Methods
    protected override void OnExecute()
    {
        Card card = Card;
        if (card != null)
        {
            switch (m_mode)
            {
            case Mode.Top:
                card.Container.MoveCardToTop(card);
                break;
            case Mode.Bottom:
                card.Container.MoveCardToBottom(card);
                break;
            }
        }

        EndAction();
    }

    protected override string info
    {
        get
        {
            return "Change Card Index";
        }
    }
    #endregion //Methods
}
