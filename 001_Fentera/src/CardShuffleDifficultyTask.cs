/*
 * Graph action that adds the parameter's current value to the dungeon's ChanceDifficultyOffset and
 * then ends successfully. Repeated runs accumulate, and a negative m_amount lowers the offset.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Name("Card Shuffle Difficulty Offset")]
[Category("Chance Cards")]
public class CardShuffleDifficultyTask : ActionTask
{
    [SerializeField, HideInInspector]
    public BBParameter<int> m_amount = 1;


    public CardShuffleDifficultyTask()
        : base()
    {
    }

    // Overrides

    protected override void OnExecute()
    {
        base.OnExecute();

        Challenge.Instance.Dungeon.ChanceDifficultyOffset += m_amount;

        EndAction(true);
    }

    protected override string info
    {
        get
        {
            return "Offset Shuffle Difficulty " + m_amount;
        }
    }
}
