/*
 * Holds an enumerable sequence of tasks.
 */
using System.Collections.Generic;
using NodeCanvas.Framework;

public interface ITaskHolder
{
	IEnumerable<Task> Tasks { get; }
}
