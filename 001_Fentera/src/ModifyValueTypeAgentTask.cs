/*
 * Adds no members; it only narrows ActionTask to agents that are Unity components.
 */
using NodeCanvas.Framework;

public abstract class ModifyValueTypeAgentTask<T> : ActionTask<T> where T : UnityEngine.Component
{
}
