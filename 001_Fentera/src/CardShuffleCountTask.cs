/*
 * Graph action that adds the parameter's current value to the dungeon's chance shuffle-count
 * offset and ends successfully; ChanceCardTask.ChanceShuffle adds that offset to the base shuffle
 * count.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Name("Card Shuffle Count Offset")]
[Category("Chance Cards")]
public class CardShuffleCountTask : ActionTask
{
    [SerializeField, HideInInspector]
    public BBParameter<int> m_amount = 1;


    public CardShuffleCountTask()
        : base()
    {
    }

    // Overrides

    protected override void OnExecute()
    {
        base.OnExecute();

        // The offset accumulates, so two runs with m_amount 1 raise it by 2.
        Challenge.Instance.Dungeon.ChanceShuffleCountOffset += m_amount;

        EndAction(true);
    }

    protected override string info
    {
        get
        {
            return "Offset Shuffle Count " + m_amount;
        }
    }
}
