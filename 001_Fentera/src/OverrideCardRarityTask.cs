/*
 * Overrides the rarity of the task's card, optionally resetting it on discard, and ends once the
 * override reports completion. With no card, it ends at once.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Name("Override Card Rarity")]
[Category("Card")]
public class OverrideCardRarityTask : ActionTaskCard
{
    [SerializeField, HideInInspector]
    public CardRarity m_rarity = CardRarity.Common;

    [SerializeField, HideInInspector]
    public bool m_resetOnDiscard = true;


    protected override string info
    {
        get
        {
            return string.Format("Override {0} Rarity", OverrideAgent == null ? "Card" : OverrideAgent.ToString());
        }
    }


    protected override void OnExecute()
    {
        // The action ends inside OnComplete, so it stays running until Card.OverrideRarity invokes
        // the callback.
        Card card = Card;

        if (card != null)
            Card.OverrideRarity(card, m_rarity, m_resetOnDiscard, OnComplete);
        else
            EndAction();
    }

    private void OnComplete(Card a_card)
    {
        EndAction();
    }
}
