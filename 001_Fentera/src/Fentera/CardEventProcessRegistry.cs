/*
 * Static, program-wide registry of card event processes, with one list per scene node shared by
 * every queue that targets that node. Each card's processes sit next to each other in the list.
 * The first registration on a node pushes its EventNodeLight, and removing the last entry pops it.
 * GetProcessInfo regroups a node's list by card for layout. Queues and processes read each group's
 * NextProcess, its last entry, to decide darkening.
 */
namespace Fentera
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class CardEventProcessRegistry
    {
        /// <summary>
        /// A node has an entry only while its list is non-empty. Unregister removes the key as soon
        /// as the list empties.
        /// </summary>
        static Dictionary<Transform, List<CardEventProcess>> nodeRegistry = new Dictionary<Transform, List<CardEventProcess>>();

        public class CardProcessInfo
        {
            public List<ProcessesByCard> ProcessesByCard = new List<ProcessesByCard>();
            public List<Card> UniqueCards = new List<Card>();
        }

        public class ProcessesByCard
        {
            public Card Card;
            public List<CardEventProcess> Processes = new List<CardEventProcess>();

            public CardEventProcess NextProcess
            {
                get { return Processes[Processes.Count - 1]; }
            }
        }

        public static void Register(CardEventProcess a_process, Transform a_node, int a_index)
        {
            if (!nodeRegistry.ContainsKey(a_node))
            {
                nodeRegistry.Add(a_node, new List<CardEventProcess>());

                // Node added
                EventNodeLight eventNodeLight = a_node.GetComponent<EventNodeLight>();
                if(eventNodeLight != null)
                {
                    // The light is pushed once per node, using the AddDuration of the process that
                    // created the entry. Later registrations on the same node do not push again.
                    eventNodeLight.Push(a_process.Config.AddDuration);
                }
            }

            List<CardEventProcess> procList;
            if (nodeRegistry.TryGetValue(a_node, out procList))
            {
                // Don't add duplicate processes
                if (procList.Contains(a_process))
                {
                    return;
                }

                // The default position is a_index, but a process whose card already has entries
                // goes right after the last of them. Example: list [A1, B1] and new A2 with index
                // 2: the scan finds A1 at 0, so A2 is inserted at 1, giving [A1, A2, B1].
                int index = a_index;
                for (int i = procList.Count - 1; i >= 0; --i)
                {
                    if(procList[i].Card == a_process.Card)
                    {
                        index = i + 1;
                        break;
                    }
                }
                procList.Insert(index, a_process);
                return;
            }
        }

        public static void Unregister(CardEventProcess a_process, Transform a_node)
        {
            List<CardEventProcess> list;
            if (nodeRegistry.TryGetValue(a_node, out list))
            {
                // Removing a process that is not listed changes nothing. The node entry and its
                // light are dropped only when the list becomes empty.
                list.Remove(a_process);
                if (list.Count == 0)
                {
                    nodeRegistry.Remove(a_node);

                    // Node removed
                    EventNodeLight eventNodeLight = a_node.GetComponent<EventNodeLight>();
                    if (eventNodeLight != null)
                    {
                        eventNodeLight.Pop();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored list itself, so callers see later registrations. An unknown node gets
        /// a fresh empty list that is not stored.
        /// </summary>
        public static List<CardEventProcess> GetRegisteredProcesses(Transform a_node)
        {
            List<CardEventProcess> retList;
            if (!nodeRegistry.TryGetValue(a_node, out retList))
            {
                retList = new List<CardEventProcess>();
            }

            return retList;
        }

        /// <summary>
        /// Distinct cards of the queue's processes in process order, keeping each card's first
        /// occurrence.
        /// </summary>
        public static List<Card> GetUniqueProcessCards<T>(EventProcessQueue<T> a_queue) where T : CardEventProcess
        {
            List<Card> list = new List<Card>();

            foreach(var proc in a_queue.Processes)
            {
                Card card = proc.Card;
                if(!list.ContainsRef(card))
                {
                    list.Add(card);
                }
            }

            return list;
        }

        /// <summary>
        /// Groups are ordered by each card's first entry, and entries within a group keep list
        /// order. Example: [A1, A2, B1] gives groups A:[A1, A2] and B:[B1], UniqueCards [A, B], and
        /// A2 as A's NextProcess.
        /// </summary>
        public static CardProcessInfo GetProcessInfo(Transform a_node)
        {
            CardProcessInfo retInfo = new CardProcessInfo();

            List<CardEventProcess> processes = GetRegisteredProcesses(a_node);
            for (int i = 0; i < processes.Count; ++i)
            {
                CardEventProcess process = processes[i];

                ProcessesByCard procByCard = retInfo.ProcessesByCard.FirstOrDefault(
                    (b) => { return b.Card == process.Card; }
                );

                if (procByCard != null)
                {
                    procByCard.Processes.Add(process);
                }
                else
                {
                    ProcessesByCard newProcByCard = new ProcessesByCard();
                    newProcByCard.Card = process.Card;
                    newProcByCard.Processes.Add(process);
                    retInfo.ProcessesByCard.Add(newProcByCard);

                    retInfo.UniqueCards.Add(process.Card);
                }
            }

            return retInfo;
        }
    }
}
