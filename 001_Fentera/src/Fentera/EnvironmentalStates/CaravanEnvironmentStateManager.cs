/*
 * Picks caravan environment states from a flags enum and applies them through the
 * EnvironmentStateManager on the same GameObject, saving the choice to the player profile.
 * ResetEnvironmentState, NextEnvironmentState and SetPendingState are static, so they can run
 * before any instance exists. In that case they only record a pending state in static fields, and
 * Start or Show later applies it through SetState. SetState removes the last applied state from
 * the candidate bits and picks one matching enum member at random. It applies that pick only when
 * this component's manager is the active EnvironmentStateManager.Instance; otherwise it stores the
 * pick as pending. When switching is disabled, these paths go straight to the manager's first
 * state.
 */
using Fentera.EnvironmentalStates;
using System.Linq;
using UnityEngine;
using System;

namespace Fentera.EnvironmentalStates
{
    public class CaravanEnvironmentStateManager : MonoBehaviour
    {
        //PUBLIC STATIC
        public static CaravanEnvironmentStateManager Instance;

        //PRIVATE STATIC
        [EnumFlags]
        private static EnvironmentStateCaravanType[] EnvironmentCycle;

        private static EnvironmentStateCaravanType RandomStates;

        /// <summary>
        /// Copied from the inspector in Start. NextEnvironmentState starts from it when the profile
        /// index is -1.
        /// </summary>
        private static int FirstState =0;

        /// <summary>
        /// Last state that SetState passed to ChangeState. It is None after ResetEnvironmentState
        /// until a state is applied.
        /// </summary>
        private static EnvironmentStateCaravanType m_lastEnvironmentState;

        /// <summary>
        /// State chosen but possibly not yet applied. Start and Show apply it only when it differs
        /// from the last applied state.
        /// </summary>
        private static EnvironmentStateCaravanType m_pendingEnvironmentState;

        //PUBLIC/PRIVATE INSPECTOR
        [SerializeField]
        [Tooltip("Emergency flag to disable switching in case this needs to be integrated")]
        private bool m_disableSwitching = false;

        /// <summary>
        /// Index into m_environmentCycle. The cycle steps one past it before first use: with a
        /// cycle of 3 and a value of 2, the first step goes to 3, which wraps to entry 0.
        /// </summary>
        [SerializeField]
        private int m_firstState;

        /// <summary>
        /// Ordered list of flag masks stepped through by NextEnvironmentState. Each entry may hold
        /// several flags, and SetPendingState picks one of them at random.
        /// </summary>
        [SerializeField, EnumFlags]
        private EnvironmentStateCaravanType[] m_environmentCycle;

        //PRIVATE
        private EnvironmentStateManager m_stateManager;

        //PUBLIC
        public static EnvironmentStateCaravanType CurrentEnvironmentState
        {
            get { return m_lastEnvironmentState; }
        }

        /// <summary>
        /// Fetched lazily from this GameObject and cached; OnDestroy clears the cache.
        /// </summary>
        public EnvironmentStateManager StateManager
        {
            get
            {
                if (m_stateManager == null)
                {
                    m_stateManager = GetComponent<EnvironmentStateManager>();
                }
                return m_stateManager;
            }
        }

        /// <summary>
        /// Set the instance.
        /// </summary>
        private void Start()
        {
            // Instance is set in Start, so static calls made before Start only record a pending
            // state.
            Instance = this;

            // Copies the inspector cycle into static fields so NextEnvironmentState can run
            // without an instance.
            EnvironmentCycle = m_environmentCycle;
            FirstState = m_firstState;
            if (m_disableSwitching)
            {
                StateManager.SetFirstState();
            }
            else if (m_lastEnvironmentState != m_pendingEnvironmentState)
            {
                // Applies a state that was queued while no instance existed. If it matches the
                // last state, nothing is applied here.
                SetState(m_pendingEnvironmentState);
            }
        }

        /// <summary>
        /// Clear the instance, in case it has been destocked.
        /// </summary>
        private void OnDestroy()
        {
            Instance = null;
            m_stateManager = null;
        }

        /// <summary>
        /// Show the scene objects.
        /// </summary>
        public void Show()
        {
            Instance.gameObject.SetActive(true);

            if (m_disableSwitching)
            {
                StateManager.SetFirstState();
                return;
            }

            // Three cases in order. First, a pending state that differs from the last one goes
            // through SetState, with its random selection. Second, an existing last state is
            // reapplied directly to the manager with no new selection. Third, with nothing applied
            // yet (None), the manager's first state is used.
            if (m_lastEnvironmentState != m_pendingEnvironmentState)
            {
                Debug.Log($"[CARAVANSTATE] Current state is {m_lastEnvironmentState} pending state is {m_pendingEnvironmentState} switching to pending");
                SetState(m_pendingEnvironmentState);
            }
            else if (m_lastEnvironmentState != EnvironmentStateCaravanType.None)
            {
                Debug.Log($"[CARAVANSTATE] Setting to last environment state {m_lastEnvironmentState}");
                StateManager.ChangeState(m_lastEnvironmentState);
            }
            else
            {
                Debug.Log("[CARAVANSTATE] No valid state, setting to first");
                StateManager.SetFirstState();
            }
        }

        /// <summary>
        /// Hide the scene objects.
        /// </summary>
        public void Hide()
        {
            Instance.gameObject.SetActive(false);
        }

        /// <summary>
        /// Clears the applied state and rebuilds the pending one from the saved profile int.
        /// Because the last state is now None, SetPendingState applies the result at once if an
        /// instance exists.
        /// </summary>
        public static void ResetEnvironmentState()
        {
            m_lastEnvironmentState = EnvironmentStateCaravanType.None;

            if (ProfileManager.Instance != null && ProfileManager.Instance.Profile != null)
            {
                int savedType = ProfileManager.Instance.Profile.CaravanEnvironmentState;
                if (savedType == (int)EnvironmentStateCaravanType.None)
                {
                	//8 is the new coldoak
                    savedType = (int)EnvironmentStateCaravanType.ColdOak;
                }
                SetPendingState((EnvironmentStateCaravanType)savedType);
            }
        }

        /// <summary>
        /// Advances the profile's cycle index by one, wrapping to 0 past the end, and queues that
        /// entry. Example: with a cycle of 3, a stored index of 2 becomes 3 and wraps to 0. A
        /// stored -1 starts from FirstState, so a FirstState of 0 yields entry 1.
        /// </summary>
        public static void NextEnvironmentState()
        {
            if (EnvironmentCycle != null && ProfileManager.Instance.Profile != null)
            {
                int newIndex = ProfileManager.Instance.Profile.CaravanEnvironmentIndex;

                if (newIndex == -1)
                {
                    newIndex = FirstState;
                }

                newIndex = newIndex + 1;
                if (newIndex >= EnvironmentCycle.Length)
                {
                    newIndex = 0;
                }

                SetPendingState(EnvironmentCycle[newIndex]);
                ProfileManager.Instance.Profile.CaravanEnvironmentIndex = newIndex;
            }
        }

        /// <summary>
        /// Set the active state.  May be delayed until Start is called.
        /// </summary>
        public static void SetPendingState(EnvironmentStateCaravanType a_state)
        {
            //cleaning up the input to allow for stale data
            //if this accidentally receives a 0, exit out
            if (a_state == EnvironmentStateCaravanType.None)
            {
                return;
            }

            // Every nonzero enum member whose bits all lie inside a_state qualifies, combined
            // members included.
            EnvironmentStateCaravanType[] appliedStates = Enum.GetValues(typeof(EnvironmentStateCaravanType))
                .Cast<EnvironmentStateCaravanType>()
                .Where(c => c != EnvironmentStateCaravanType.None && ((a_state & c) == c))
                .ToArray<EnvironmentStateCaravanType>();
            // A value whose bits match no enum member, such as a stale saved int, leaves the
            // pending state unchanged.
            if (appliedStates.Length == 0)
            {
                return;
            }
            // Integer Random.Range excludes its upper bound, so each index from 0 to Length-1 can
            // be picked.
            EnvironmentStateCaravanType pendingEnvironmentState = appliedStates[UnityEngine.Random.Range(0, appliedStates.Length)];
            m_pendingEnvironmentState = pendingEnvironmentState;
            Debug.Log($"[CARAVANSTATE] Setting pending state to {m_pendingEnvironmentState}");
            // With an instance present, the pick is applied at once. SetState then selects again,
            // but only among the members inside this already-chosen value.
            if (Instance != null && m_lastEnvironmentState != m_pendingEnvironmentState)
            {
                Instance.SetState(m_pendingEnvironmentState);
            }
        }

        /// <summary>
        /// Selects a new state for the caravan based on the given state minus the current state (ensures variety)
        /// </summary>
        private static EnvironmentStateCaravanType SelectNewState(EnvironmentStateCaravanType a_environmentState)
        {
            // Example: with members A=1 and B=2 and a last state of A, an input of A|B becomes B,
            // so B is chosen. An input of A alone becomes None, and the last state is returned
            // unchanged.
            a_environmentState = a_environmentState & ~m_lastEnvironmentState; //does a bitwise removal of the last state from our potentials (caravan only)

            if (a_environmentState != EnvironmentStateCaravanType.None)
            {
                EnvironmentStateCaravanType[] appliedStates = Enum.GetValues(typeof(EnvironmentStateCaravanType))
                .Cast<EnvironmentStateCaravanType>()
                .Where(c => c != EnvironmentStateCaravanType.None && ((a_environmentState & c) == c))
                .ToArray<EnvironmentStateCaravanType>();
                if (appliedStates.Length > 0)
                {
                    return appliedStates[UnityEngine.Random.Range(0, appliedStates.Length)];
                }
            }

            // Reached when the only candidate bits were the last state itself or no member fits.
            // It returns the last state, which is None if nothing has been applied.
            return m_lastEnvironmentState;
        }

        /// <summary>
        /// Set the active state.  May be delayed until Start is called.
        /// </summary>
        public void SetState(EnvironmentStateCaravanType a_state)
        {
            // With switching disabled, only the active manager is reset to its first state;
            // nothing is saved or queued.
            if (m_disableSwitching)
            {
                if ((StateManager != null) && (StateManager == EnvironmentStateManager.Instance))
                {
                    StateManager.SetFirstState();
                }

                return;
            }

            var combinedState = SelectNewState(a_state);

            // Applies only when this component's manager is the scene's active
            // EnvironmentStateManager; otherwise the selection is held as pending for Start or
            // Show.
            if ((StateManager != null) && (StateManager == EnvironmentStateManager.Instance))
            {
                Debug.Log($"[CARAVANSTATE] Setting caravan state to {combinedState}");
                // Once Twitch has been applied it stays: later calls reapply Twitch and do not
                // replace the last state.
                if (m_lastEnvironmentState != EnvironmentStateCaravanType.Twitch)
                {
                    StateManager.ChangeState(combinedState);
                    m_lastEnvironmentState = combinedState;
                }
                else
                {
                    StateManager.ChangeState(m_lastEnvironmentState);
                }

                //Don't save unless an enmeration has been chosen
                if (ProfileManager.Instance != null && ProfileManager.Instance.Profile != null && combinedState != EnvironmentStateCaravanType.Twitch)
                {
                    // ResetEnvironmentState reads this int back. It is written even when Twitch
                    // was reapplied instead of the new selection, as long as the selection itself
                    // is not Twitch.
                    ProfileManager.Instance.Profile.CaravanEnvironmentState = (int)combinedState;
                }
            }
            else
            {
                Debug.Log($"[CARAVANSTATE] Setting pending state to {combinedState}");
                // The stored pick is not saved to the profile on this path.
                m_pendingEnvironmentState = combinedState;
            }
        }
    }

}
