// Stand-in for NodeCanvas.BehaviourTrees' BehaviourTree: a graph that executes its prime node every frame while running.
using NodeCanvas.Framework;

namespace NodeCanvas.BehaviourTrees
{
    public class BehaviourTree : Graph
    {
        protected override void OnGraphUpdate()
        {
            var prime = primeNode;
            if (prime == null) { return; }

            var status = prime.Execute(agent, blackboard, nestedBlackboards);
            if (status == Status.Success || status == Status.Failure)
            {
                Stop(status == Status.Success);
            }
        }
    }
}
