using System.Collections.Generic;

namespace Fentera.Decals.Collections
{
    /// <summary>
    /// A queue that hands out its nodes lowest priority first.
    /// </summary>
    public interface IPriorityQueue<T> : IEnumerable<T>
        where T : PriorityQueueNode
    {
        int Count { get; }

        int MaxSize { get; }

        void Clear();

        bool Contains(T a_node);

        void Enqueue(T a_node, byte a_priority);

        T Dequeue();

        T First { get; }

        void UpdatePriority(T a_node, byte a_priority);

        void Remove(T a_node);
    }
}
