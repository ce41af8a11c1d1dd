/*
 * Action task that activates its agent card with the activation config matching the card's type,
 * ending when activation completes or is skipped. For an encounter card it first settles any open
 * token or shard bet. When the task sits on a leaf node of a tree owned by an encounter card, it
 * also calls Return on that encounter before activating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using NodeCanvas.BehaviourTrees;
using ParadoxNotion.Design;

[Name("Activate Card")]
[Category("Card")]
public class AddCardToEncounterContainerTask : ActionTaskCard
{
    [SerializeField][HideInInspector][IncludeParseVariables] public List<CardActivationConfig> m_configs = new List<CardActivationConfig>();

    protected override string info
    {
        get
        {
            string cardInfo = "Card";
            if (OverrideAgent != null)
            {
                cardInfo = OverrideAgent.ToString();
            }

            return string.Format("Activate {0}", cardInfo);
        }
    }

    protected override void OnExecute()
    {
        Card card = Card;
        if (card != null)
        {
            if (card is EncounterCard)
            {
                // A pending bet is lost first and OnExecute reruns from the coroutine's callback,
                // so token and then shard bets are cleared before activation continues.
                if (TokenManager.Instance.HasBet)
                {
                    StartCoroutine(TokenManager.Instance.LoseBet(OnExecute));
                    return;
                }
                if (ShardManager.Instance.HasBet)
                {
                    StartCoroutine(ShardManager.Instance.LoseBet(OnExecute));
                    return;
                }

                EncounterCard owner = CardProcessor.GetOwnerCard(ownerSystem) as EncounterCard;
                if (owner != null)
                {
                    ITaskAssignable assignableNode = node as NodeCanvas.Framework.ITaskAssignable;
                    // Only a node with no outgoing connections counts, and the task must be the
                    // node's own task or inside a task holder on it; then the owning encounter
                    // card is returned.
                    if (assignableNode != null && node.outConnections.Count == 0)
                    {
                        bool isLast = false;
                        if (ReferenceEquals(assignableNode.task, this))
                        {
                            isLast = true;
                        }
                        else if (assignableNode.task is ITaskHolder th && th.Tasks.Contains(this))
                        {
                            isLast = true;
                        }

                        if (isLast)
                        {
                            owner.Return(null);
                        }
                    }
                }
            }

            if (CanActivate(card))
            {
                // Picks the first config whose exact runtime type equals the card's
                // ActivationConfigType; null if none matches.
                CardActivationConfig config = m_configs.FirstOrDefault(c => c.GetType() == card.ActivationConfigType);
                Card.Activate(card, config, CardProcessor.GetOwner<NodeCanvas.Framework.ITaskSystem>(ownerSystem), OnComplete);
            }
            else
            {
                EndAction();
            }
        }
        else
        {
            EndAction();
        }
    }

    /// <summary>
    /// Equipment already equipped in the player's inventory is not activated again; every other
    /// card may be.
    /// </summary>
    private bool CanActivate(Card a_card)
    {
        if (a_card is EquipmentCard && Inventory.IsEquipped(Player.Instance.InventoryData, a_card as EquipmentCard))
        {
            return false;
        }
        return true;
    }

    private void OnComplete(Card a_card)
    {
        EndAction();
    }
}
