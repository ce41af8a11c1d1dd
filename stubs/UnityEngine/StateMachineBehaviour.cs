// Stand-in for the engine's UnityEngine.StateMachineBehaviour: the callbacks an animator state machine makes.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, this gives no OnStateUpdate, OnStateMove or OnStateIK callbacks.
    /// </summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator a_animator, AnimatorStateInfo a_stateInfo, int a_layerIndex)
        {
        }

        public virtual void OnStateExit(Animator a_animator, AnimatorStateInfo a_stateInfo, int a_layerIndex)
        {
        }

        public virtual void OnStateMachineEnter(Animator a_animator, int a_stateMachinePathHash)
        {
        }

        public virtual void OnStateMachineExit(Animator a_animator, int a_stateMachinePathHash)
        {
        }
    }
}
