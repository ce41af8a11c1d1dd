namespace Fentera.Decals.Collections
{
    /// <summary>
    /// Something a priority queue can hold. The queue keeps these values itself while the node is
    /// queued: lower Priority comes out first, and InsertionIndex keeps equal priorities in the
    /// order they were queued.
    /// </summary>
    public interface PriorityQueueNode
    {
        byte Priority { get; set; }

        long InsertionIndex { get; set; }

        int QueueIndex { get; set; }
    }
}
