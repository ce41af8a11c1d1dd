// Stand-in for NodeCanvas's Status: the result of executing a node or task.
namespace NodeCanvas.Framework
{
    public enum Status
    {
        Failure = 0,
        Success = 1,
        Running = 2,
        Resting = 3,
        Error = 4,
        Optional = 5
    }
}
