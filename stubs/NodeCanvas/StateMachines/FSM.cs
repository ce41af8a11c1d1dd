// Stand-in for NodeCanvas.StateMachines' FSM: a graph whose nodes are states entered through their connections.
using NodeCanvas.Framework;

namespace NodeCanvas.StateMachines
{
    public class FSM : Graph
    {
    }
}
