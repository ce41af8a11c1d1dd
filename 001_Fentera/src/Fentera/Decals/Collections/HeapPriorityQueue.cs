using System.Collections;
using System.Collections.Generic;

namespace Fentera.Decals.Collections
{
    /// <summary>
    /// Fixed-capacity binary min-heap stored from index 1: node i has parent i/2 and children 2i
    /// and 2i+1, and slot 0 is never written. Each node carries its own QueueIndex, so a node can
    /// sit in only one queue at a time.
    /// </summary>
    public sealed class HeapPriorityQueue<T> : IPriorityQueue<T>
        where T : class, PriorityQueueNode
    {
        private int m_numNodes;
        private readonly T[] m_nodes;
        private long m_numNodesEverEnqueued;

        public HeapPriorityQueue(int a_maxNodes)
        {
            m_numNodes = 0;
            // One extra slot because index 0 is unused; a queue of 4 allocates 5.
            m_nodes = new T[a_maxNodes + 1];
            m_numNodesEverEnqueued = 0;
        }

        /// <summary>
        /// Returns the number of nodes in the queue.
        /// O(1)
        /// </summary>
        public int Count
        {
            get
            {
                return m_numNodes;
            }
        }

        /// <summary>
        /// Returns the maximum number of items that can be enqueued at once in this queue.  Once you hit this number (ie. once Count == MaxSize),
        /// attempting to enqueue another item will cause undefined behavior.
        /// O(1)
        /// </summary>
        public int MaxSize
        {
            get { return m_nodes.Length - 1; }
        }

        /// <summary>
        /// Removes every node from the queue.
        /// O(n)
        /// </summary>
        public void Clear()
        {
            // Only live slots need clearing, since Remove already nulls every slot it vacates.
            System.Array.Clear(m_nodes, 1, m_numNodes);
            m_numNodes = 0;
        }

        /// <summary>
        /// Returns (in O(1)!) whether the given node is in the queue.
        /// </summary>
        public bool Contains(T a_node)
        {
            // A node whose QueueIndex is 0 reads slot 0, which is always null, so the result is
            // false.
            return (m_nodes[a_node.QueueIndex] == a_node);
        }

        /// <summary>
        /// Add the given node to the queue.
        /// </summary>
        public void Enqueue(T a_node, byte a_priority)
        {
            // Count must be below MaxSize; otherwise the slot written below is past the array end
            // and the write throws.
            a_node.Priority = a_priority;
            m_numNodes++;
            m_nodes[m_numNodes] = a_node;
            a_node.QueueIndex = m_numNodes;
            // Clear does not reset this counter, so insertion order keeps increasing across clears
            // and equal priorities still leave in FIFO order.
            a_node.InsertionIndex = m_numNodesEverEnqueued++;
            CascadeUp(m_nodes[m_numNodes]);
        }

        private void Swap(T a_node1, T a_node2)
        {
            //Swap the nodes
            m_nodes[a_node1.QueueIndex] = a_node2;
            m_nodes[a_node2.QueueIndex] = a_node1;

            //Swap their indicies
            int a_temp = a_node1.QueueIndex;
            a_node1.QueueIndex = a_node2.QueueIndex;
            a_node2.QueueIndex = a_temp;
        }

        private void CascadeUp(T a_node)
        {
            //aka Heapify-up
            int parent = a_node.QueueIndex / 2;
            while (parent >= 1)
            {
                T parentNode = m_nodes[parent];
                // A newly enqueued node has the largest InsertionIndex, so it never climbs past a
                // parent of equal priority.
                if (HasHigherPriority(parentNode, a_node))
                    break;

                Swap(a_node, parentNode);
                parent = a_node.QueueIndex / 2;
            }
        }

        private void CascadeDown(T a_node)
        {
            T newParent;
            // The node stays out of the array while children move up, and it is written only once,
            // at its final slot.
            int finalQueueIndex = a_node.QueueIndex;
            while (true)
            {
                newParent = a_node;
                int childLeftIndex = 2 * finalQueueIndex;

                //Check if the left-child is higher-priority than the current node
                if (childLeftIndex > m_numNodes)
                {
                    //This could be placed outside the loop, but then we'd have to check newParent != node twice
                    a_node.QueueIndex = finalQueueIndex;
                    m_nodes[finalQueueIndex] = a_node;
                    break;
                }

                T childLeft = m_nodes[childLeftIndex];
                if (HasHigherPriority(childLeft, newParent))
                {
                    newParent = childLeft;
                }

                //Check if the right-child is higher-priority than either the current node or the left child
                //Since this is a complete tree, we don't have to worry about the children being null
                int childRightIndex = childLeftIndex + 1;
                if (childRightIndex <= m_numNodes)
                {
                    T childRight = m_nodes[childRightIndex];
                    if (HasHigherPriority(childRight, newParent))
                    {
                        newParent = childRight;
                    }
                }

                //If either of the children has higher (smaller) priority, swap and continue cascading
                if (newParent != a_node)
                {
                    //Move new parent to its new index.  node will be moved once, at the end
                    //Doing it this way is one less assignment operation than calling Swap()
                    m_nodes[finalQueueIndex] = newParent;

                    int temp = newParent.QueueIndex;
                    newParent.QueueIndex = finalQueueIndex;
                    finalQueueIndex = temp;
                }
                else
                {
                    //See note above
                    a_node.QueueIndex = finalQueueIndex;
                    m_nodes[finalQueueIndex] = a_node;
                    break;
                }
            }
        }

        /// <summary>
        /// O(1)
        /// </summary>
        private bool HasHigherPriority(T a_higher, T a_lower)
        {
            // A smaller Priority value wins, and equal values go to the earlier insertion. E.g.
            // priority 2 beats 5, and of two priority 3 nodes inserted 7th and 9th, the 7th leaves
            // first.
            return (a_higher.Priority < a_lower.Priority || a_higher.Priority == a_lower.Priority && a_higher.InsertionIndex < a_lower.InsertionIndex);
        }

        /// <summary>
        /// Removes the head of the queue (node with highest priority; ties are broken by order of insertion), and returns it.  
        /// Execution time is O(log(M)), where M = max size of queue.
        /// </summary>
        public T Dequeue()
        {
            // The queue must not be empty: slot 1 is then null and Contains dereferences it.
            var a_returnMe = m_nodes[1];
            Remove(a_returnMe);
            return a_returnMe;
        }

        /// <summary>
        /// Returns the head of the queue, without removing it (use Dequeue() for that).
        /// </summary>
        public T First
        {
            get
            {
                // Null when the queue is empty.
                return m_nodes[1];
            }
        }

        /// <summary>
        /// This method must be called on a node every time its priority changes while it is in the queue.  
        /// <para>
        /// Forgetting to call this method will result in a corrupted queue!
        /// </para>
        /// Calling this method on a node not in the queue results in undefined behavior
        /// Execution time is O(log(M)), where M = max size of queue.
        /// </summary>
        public void UpdatePriority(T a_node, byte a_priority)
        {
            a_node.Priority = a_priority;
            OnNodeUpdated(a_node);
        }

        private void OnNodeUpdated(T node)
        {
            int parentIndex = node.QueueIndex / 2;
            T parentNode = m_nodes[parentIndex];
            // At the root parentIndex is 0 and parentNode is null, so the index test must stay
            // first for the && to skip the comparison.
            if (parentIndex > 0 && HasHigherPriority(node, parentNode))
            {
                CascadeUp(node);
            }
            else
            {
                CascadeDown(node);
            }
        }

        /// <summary>
        /// Removes a node from the queue.  The node does not need to be the head of the queue.  
        /// If the node is not in the queue, the result is undefined.  If unsure, check Contains() first
        /// Execution time is O(log(M)), where M = max size of queue.
        /// </summary>
        public void Remove(T a_node)
        {
            if (!Contains(a_node))
                return;

            // Contains already passed, so this node is the only one left.
            if (m_numNodes <= 1)
            {
                m_nodes[1] = null;
                m_numNodes = 0;
                return;
            }

            //If the node is already the last node, we can remove it immediately
            bool o_didChange = a_node.QueueIndex != m_numNodes;
            T a_replacementNode = m_nodes[m_numNodes];
            if (o_didChange)
            {
                //Move the node from the last place to where the node used to be
                Swap(a_node, a_replacementNode);
            }
            m_numNodes--;
            // After the swap the removed node sits in the last slot, which is nulled here so slots
            // past Count stay null.
            m_nodes[a_node.QueueIndex] = null;

            //Now that the last node has been moved, put it back into the tree
            if (o_didChange)
            {
                // The former last node may belong above or below its new slot, so it is re-sifted
                // in either direction.
                OnNodeUpdated(a_replacementNode);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Array order is heap order, not priority order.
            for (int i = 1; i <= m_numNodes; i++)
                yield return m_nodes[i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Returns false if the queue is in an invalid state.
        /// </summary>
        public bool IsValidQueue()
        {
            // Scans the whole array rather than just Count, relying on every slot past Count being
            // null.
            for (int i = 1; i < m_nodes.Length; i++)
            {
                if (m_nodes[i] != null)
                {
                    var a_childLeftIndex = 2 * i;
                    if (a_childLeftIndex < m_nodes.Length && m_nodes[a_childLeftIndex] != null && HasHigherPriority(m_nodes[a_childLeftIndex], m_nodes[i]))
                        return false;

                    var a_childRightIndex = a_childLeftIndex + 1;
                    if (a_childRightIndex < m_nodes.Length && m_nodes[a_childRightIndex] != null && HasHigherPriority(m_nodes[a_childRightIndex], m_nodes[i]))
                        return false;
                }

            }
            return true;
        }
    }
}
