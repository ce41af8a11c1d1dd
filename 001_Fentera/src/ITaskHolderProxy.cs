/*
 * Yields task holders that are held elsewhere.
 */
using System.Collections.Generic;
using UnityEngine;

public interface ITaskHolderProxy
{
	IEnumerable<ITaskHolder> GetTaskHolders();
}
