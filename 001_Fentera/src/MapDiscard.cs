/*
 * Clears map slots one after another, starting a new slot every slot interval while earlier slots
 * are still emptying. Execute queues the slots and stores the target data and a completion
 * callback. Update dequeues a slot whenever its timer runs out and wraps it in a
 * SlotDiscardProcess, then steps every running process each frame. Each process first destroys the
 * slot's spices one at a time, then sends its cards to the target container as one batch and waits
 * for that batch to finish. The callback runs once the queue and the running processes are both
 * empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MapDiscard : MonoBehaviour
{
    /// <summary>
    /// Settings shared by every slot of one Execute call: the container that receives the discarded
    /// cards and whether it arranges them.
    /// </summary>
    public class DiscardData
    {
        public CardContainer Container;
        public bool Arrange = true;
    }

    [SerializeField]
    private float m_slotInterval = 0.3f;

    [SerializeField]
    private float m_spiceInterval = 0.3f;

    [SerializeField]
    private float m_slotCardDutation = 1;

    private DiscardData m_data;

    private float m_timer;

    private Queue<MapLayoutSlot> m_slotsToDiscard = new Queue<MapLayoutSlot>();
    private List<SlotDiscardProcess> m_processes = new List<SlotDiscardProcess>();

    private Action m_callback;

	void Update()
    {
        // A slot is dequeued on a frame where the timer is zero or below, and the countdown runs
        // on later frames; with a 0.3 s interval, three slots start about 0, 0.3 and 0.6 s apart.
        if (m_slotsToDiscard.Count > 0)
        {
            if (m_timer <= 0)
            {
                MapLayoutSlot slot = m_slotsToDiscard.Dequeue();
                DiscardSlot(slot, m_data);
                m_timer = m_slotInterval;
            }
            else
            {
                m_timer -= Time.deltaTime;
            }
        }

        if (m_processes.Count > 0)
        {
            // Iterates over a copy because finished processes are removed from m_processes inside
            // the loop.
            List<SlotDiscardProcess> processes = new List<SlotDiscardProcess>(m_processes);
            for (int i = 0; i < processes.Count; i++)
            {
                SlotDiscardProcess process = processes[i];
                if(process.Update())
                {
                    m_processes.Remove(process);
                }
            }

            // Checked only inside the processes block, so the callback fires in the frame the last
            // running process reports done, provided no slot is still waiting.
            if (m_slotsToDiscard.Count == 0 && m_processes.Count == 0)
            {
                m_callback();
            }
        }
	}

    /// <summary>
    /// Slots are appended to whatever is still queued, while the data and callback replace earlier
    /// ones and apply to every slot dequeued from now on; resetting the timer lets the first slot
    /// start on the next Update.
    /// </summary>
    public void Execute(List<MapLayoutSlot> a_slots, DiscardData a_data, Action a_callback)
    {
        m_data = a_data;
        m_callback = a_callback;
        for(int i = 0; i < a_slots.Count; i ++)
        {
            m_slotsToDiscard.Enqueue(a_slots[i]);
        }

        m_timer = 0;
    }

    private void DiscardSlot(MapLayoutSlot a_slot, DiscardData a_data)
    {
        SlotDiscardProcess process = new SlotDiscardProcess(a_slot, a_data, m_spiceInterval, m_slotCardDutation);
        m_processes.Add(process);
    }

    

    private class SlotDiscardProcess
    {
        private MapLayoutSlot m_slot;

        private DiscardData m_data;

        private float m_spiceInterval;
        private float m_cardDuration;

        private float m_timer;

        private CardBatchDeal m_deal;
        private bool m_complete = false;


        public SlotDiscardProcess(MapLayoutSlot a_slot, DiscardData a_data, float a_spiceInterval, float a_cardDuration)
        {
            m_slot = a_slot;
            m_data = a_data;

            m_spiceInterval = a_spiceInterval;
            m_cardDuration = a_cardDuration;
        }

        /// <summary>
        /// Returns true only on calls after OnComplete; while a spice wait is counting down or a
        /// card batch is still moving, it returns false without acting.
        /// </summary>
        public bool Update()
        {
            if (m_complete == true)
            {
                return true;
            }

            if (m_timer <= 0)
            {
                if (m_deal == null || m_deal.Done)
                {
                    NextAction();
                }
            }
            else
            {
                m_timer -= Time.deltaTime;
            }

            return false;
        }

        private void NextAction()
        {
            // Within a slot the last spice in the list is destroyed first, then the cards are
            // dealt; only when neither is left is the process marked complete.
            if(m_slot.Spices.Count > 0)
            {
                Spice spice = m_slot.Spices[m_slot.Spices.Count - 1];
                spice.Destroy("spice_destroyed");

                m_timer = m_spiceInterval;
            }
            else if(m_slot.Cards.Count > 0)
            {
                // Cards are copied into a new list so the batch keeps its own list while cards
                // leave the slot.
                CardBatchDeal.Data data = new CardBatchDeal.Data
                {
                    Cards = new List<Card>(m_slot.Cards),
                    ToContainer = m_data.Container,
                    Duration = m_cardDuration,
                    Direction = CardBatchDeal.Direction.BackToFront,
                    Arrange = m_data.Arrange
                };

                m_deal = Card.Discard(data);
            }
            else
            {
                OnComplete();
            }
        }

        private void OnComplete()
        {
            m_complete = true;
        }
    }
}
