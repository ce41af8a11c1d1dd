/*
 * Graph action that empties the agent's MapLayoutSlot and ends only when the slot's batch-deal
 * callback fires; with no agent it ends at once.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

[Name("Clear MapLayoutSlot")]
[Category("Map")]
public class ClearMapLayoutSlotTask : ActionTask<MapLayoutSlot>
{
    public ClearMapLayoutSlotTask()
        : base()
    {
    }


    // Overrides

    protected override void OnExecute()
    {
        if (agentObject != null)
        {
            agentObject.Empty((CardBatchDeal.Data d) => OnEmptyComplete(agentObject, d));
        }
        else
        {
            OnEmptyComplete(null, null);
        }
    }

    private void OnEmptyComplete(MapLayoutSlot a_slot, CardBatchDeal.Data a_batchDealData)
    {
        EndAction();
    }
}
