/*
 * Reports whether a path exists from the last selected map slot to a target slot. The target is
 * taken from the slot parameter or, failing that, found as the slot whose top card is the target
 * card.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Name("Pathfind to Slot")]
[Category("Map")]
public class PathFindTask : ActionTask
{
    [SerializeField, HideInInspector]
    public BBParameter<MapLayoutSlot> m_bbTargetSlot;

    [SerializeField, HideInInspector]
    public BBParameter<CardLink> m_bbTargetCard;

    [SerializeField, HideInInspector]
    public BBParameter<bool> m_result;


    protected override void OnExecute()
    {
        base.OnExecute();

        MapLayoutSlot targetSlot = null;

        // The explicit slot takes priority; the card lookup runs only when no slot is given.
        if (m_bbTargetSlot != null && m_bbTargetSlot.value != null)
            targetSlot = m_bbTargetSlot.value;
        else if (m_bbTargetCard != null && m_bbTargetCard.value != null)
        {
            var slots = Map.Instance.MapLayout.Slots;

            for (int i = 0; i < slots.Count; ++i)
            {
                var slot = slots[i];

                if (slot.Cards.Count > 0)
                {
                    Card card = slot.TopCard;

                    // Only top cards are compared, so a target card buried under another card is
                    // not found and m_result is left unchanged.
                    if (card == m_bbTargetCard.value.Resolve())
                    {
                        targetSlot = slot;
                        break;
                    }
                }
            }
        }

        // Without a target, no path search runs and m_result keeps its previous value; the task
        // still ends successfully.
        if (targetSlot != null)
        {
            bool foundPath = Map.Instance.FindPath(Map.Instance.LastSelectedSlot.SimplePathNode, targetSlot.SimplePathNode).Successful;
            if (!m_result.isNone)
                m_result.value = foundPath;
        }

        EndAction(true);
    }
}
