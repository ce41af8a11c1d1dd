/*
 * Base for graph actions that take over the screen with a menu and a camera while they run.
 * OnExecute is sealed and only starts the Setup coroutine. Setup pushes Menu, retrying each frame
 * until it is accepted, then adds Camera and optionally waits for the blend. Subclasses drive
 * their own work after Setup and call TransitionCameraOut before EndAction. That call looks ahead
 * in the graph for the next ObservableTask so the camera can blend straight into it, and the menu
 * stack is popped only when nothing follows.
 */
using UnityEngine;
using System.Collections;
using NodeCanvas.Framework;

public abstract class ObservableTask : ActionTask
{
    protected ObservableTask()
    {
    }

    public abstract ICameraProperties Camera { get; }

    /// <summary>
    /// Subclasses can return false so Setup returns without waiting for the camera blend.
    /// </summary>
    protected virtual bool YieldOnCamera { get { return true; } }
    /// <summary>
    /// A null Menu skips both the push in Setup and the pop in TransitionCameraOut.
    /// </summary>
    protected virtual Menu Menu { get { return MenuManager.Instance.MapMenu; } }

    protected sealed override void OnExecute()
    {
        base.OnExecute();
        StartCoroutine(Setup());
    }

    protected virtual IEnumerator Setup()
    {
        Menu menu = Menu;

        if (menu != null)
        {
            // Push can refuse while the menu system is busy, so it is retried once per frame until
            // it succeeds.
            while (!MenuManager.Instance.Push(menu))
                yield return null;
        }

        CardCamera cardCamera = CardCamera.Instance;
        cardCamera.Add(Camera);

        if (YieldOnCamera)
            yield return StartCoroutine(cardCamera.WaitForBlend());
    }

    protected IEnumerator TransitionCameraOut()
    {
        // Check for another ObservableTask to start coming in before ending camera transition
        ObservableTask nextTask = null;
        ActionNode actionNode = node as ActionNode;
        if (actionNode != null)
        {
            ActionList actionList = actionNode.Action as ActionList;
            if (actionList != null)
            {
                // The look-ahead first checks the next action in the same ActionList; the
                // condition-node path is tried only when that action is not observable.
                int index = actionList.CurrentActionIndex + 1;
                if (index < actionList.actions.Count)
                {
                    nextTask = actionList.actions[index] as ObservableTask;
                }
            }
        }
        if (nextTask == null)
        {
            nextTask = GetNextObservableTask(node as ConditionNode);
        }

        ICameraProperties nextCamera = null;
        if (nextTask != null)
        {
            nextCamera = nextTask.Camera;
        }

        // If there was another camera, then this will simply transition from one camera to the other,
        // otherwise no other camera is added here
        CardCamera cardCamera = CardCamera.Instance;
        // A reference comparison: when the next task uses the same camera, it is neither removed
        // nor re-added, so no blend happens.
        if (nextCamera != Camera)
        {
            cardCamera.Remove(Camera);
            if (nextCamera != null)
                cardCamera.Add(nextCamera);
        }

        // Wait for the sub-transition to complete before proceeding
        yield return StartCoroutine(cardCamera.WaitForBlend());

        // If there is no other ObservableTask about to go into effect, close out the menu stack
        if (nextCamera == null && Menu != null)
        {
            MenuManager menuManager = MenuManager.Instance;
            // Pops the primary stack until it succeeds, then waits for the stack of this menu's
            // priority to finish transitioning.
            while (!menuManager.Pop(MenuManager.StackPriority.Primary))
                yield return null;

            MenuStack stack = menuManager.GetStack(Menu.Priority);
            while (stack.IsTransitioning)
                yield return null;
        }
    }

    /// <summary>
    /// Walks forward through condition nodes that have more than one out connection and follows the
    /// branch they would take now. It returns the first ObservableTask found, using the first
    /// action when the target holds an ActionList. The search stops at page nodes and at any target
    /// that is not a condition node, because the recursion then receives null.
    /// </summary>
    protected ObservableTask GetNextObservableTask(ConditionNode a_conditionNode)
    {
        if (a_conditionNode != null && a_conditionNode.outConnections.Count > 1)
        {
            // Evaluates the condition against the owner's agent and blackboards; a negative index
            // means no branch applies, and the method returns null.
            int outConnectionIndex = a_conditionNode.GetOutConnectionIndex(ownerSystem.agent, ownerSystem.blackboard, ownerSystem.nestedBlackboards);
            if (outConnectionIndex >= 0)
            {
                Node node = a_conditionNode.outConnections[outConnectionIndex].targetNode;
                ActionNode actionNode = node as ActionNode;
                if (actionNode != null)
                {
                    ActionTask actionTask = actionNode.Action;
                    if (actionTask != null)
                    {
                        if (actionTask is NodeCanvas.Framework.ActionList)
                        {
                            ActionList actionList = actionTask as ActionList;
                            if (actionList.actions.Count > 0)
                            {
                                actionTask = actionList.actions[0];
                            }
                        }

                        ObservableTask obs = actionTask as ObservableTask;
                        if (obs != null)
                        {
                            return obs;
                        }
                    }
                }

                // Exclude page nodes since they're used for backsteps
                if (!(node is PageNode))
                    return GetNextObservableTask(node as ConditionNode);
            }
        }

        return null;
    }
}
