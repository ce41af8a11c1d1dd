using NodeCanvas.Framework;
using UnityEngine;

/// <summary>
/// Use this to make task field generic 
/// </summary>
public class TaskHolder<T> : ITaskAssignable<T> where T : Task
{
    public T Task;
    public Task task
    {
        get
        {
            return Task;
        }

        set
        {
            // A null value is stored as is; a Task that is not a T throws InvalidCastException.
            Task = (T)value;
        }
    }
}
