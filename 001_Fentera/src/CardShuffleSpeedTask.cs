/*
 * Graph action that adds a float, 1.0 by default, to the dungeon's ChanceShuffleSpeedOffset and
 * ends successfully. Each run adds to the value left by earlier runs.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Name("Card Shuffle Speed Offset")]
[Category("Chance Cards")]
public class CardShuffleSpeedTask : ActionTask
{
    [SerializeField, HideInInspector]
    public BBParameter<float> m_amount = 1.0f;


    public CardShuffleSpeedTask()
        : base()
    {
    }

    // Overrides

    protected override void OnExecute()
    {
        base.OnExecute();

        Challenge.Instance.Dungeon.ChanceShuffleSpeedOffset += m_amount;

        EndAction(true);
    }

    protected override string info
    {
        get
        {
            return "Offset Shuffle Speed " + m_amount;
        }
    }
}
