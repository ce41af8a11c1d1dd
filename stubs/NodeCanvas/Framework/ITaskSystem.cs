// Stand-in for NodeCanvas's ITaskSystem: what owns and runs tasks (a graph, a spice...).
using System.Collections.Generic;

namespace NodeCanvas.Framework
{
    public interface ITaskSystem
    {
        Agent agent { get; }

        IBlackboard blackboard { get; set; }

        List<IBlackboard> nestedBlackboards { get; }

        float elapsedTime { get; }

        UnityEngine.Object baseObject { get; }

        void SendTaskOwnerDefaults();

        void SendEvent(EventData a_eventData);
    }

    public interface ITaskAssignable
    {
        Task task { get; set; }
    }

    public interface ITaskAssignable<T> : ITaskAssignable where T : Task
    {
    }
}
