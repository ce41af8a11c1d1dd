/*
 * Applies the current shop's transaction to the agent card and ends from the shop's completion
 * callback. A card that is not IPurchasable ends the action straight away.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Category("Shop")]
[Name("Transact Card")]
public class ShopTransactCardTask : ActionTaskCard
{
    protected override string info
    {
        get
        {
            return "Apply Transaction to " + agentInfo;
        }
    }

    protected override void OnExecute()
    {
        IPurchasable purchasable = Card as IPurchasable;
        if (purchasable != null)
            Encounter.Instance.Shop.ApplyTransaction(purchasable, OnTransactionComplete);
        else
            OnTransactionComplete();
    }

    private void OnTransactionComplete()
    {
        EndAction();
    }
}
