/*
 * Action task that adds the agent card's Count to a blackboard integer when the card is a monster
 * or companion card, then ends.
 */
using UnityEngine;
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using NodeCanvas.BehaviourTrees;
using ParadoxNotion.Design;
using Fentera;

[Category("Card/Monster")]
public class AddMonsterCount : ActionTaskCard
{
    [SerializeField][HideInInspector] public BBParameter<int> m_value = new BBParameter<int>();

    protected override void OnExecute()
    {
        Card card = Card;
        if (card is MonsterCard)
        {
            MonsterCard mc = card as MonsterCard;
            // An unset (none) parameter is left untouched; e.g. a value of 3 and a count of 2 give
            // 5.
            if (m_value != null && m_value.isNone == false)
            {
                m_value.value += (mc).Count;
            }
        }
        else if (card is CompanionCard)
        {
            CompanionCard cc = card as CompanionCard;
            if (m_value != null && m_value.isNone == false)
            {
                m_value.value += cc.Count;
            }
        }

        EndAction();
    }
}
