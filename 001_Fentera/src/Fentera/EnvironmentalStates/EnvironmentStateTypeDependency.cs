/*
 * Shows or hides its game object by comparing the environment state's type flags with a required
 * mask. Each OnStateChanged call re-evaluates the object against the new state, and the mask can
 * be set in the inspector or through RequiredType.
 */
using UnityEngine;

namespace Fentera.EnvironmentalStates
{
    public class EnvironmentStateTypeDependency : MonoBehaviour
    {
        /// <summary>
        /// With None (0) the test in OnStateChanged never passes, so the object hides for every
        /// state. With Day|Rain, a Rain|Night state gives Rain, which is non-zero, so the object is
        /// shown.
        /// </summary>
        [SerializeField]
        private EnvironmentStateType m_requiredType;

        //PROPERTIES
        public EnvironmentStateType RequiredType
        {
            get
            {
                return m_requiredType;
            }

            set
            {
                m_requiredType = value;
            }
        }

        //METHODS

        public void OnStateChanged(EnvironmentState a_newState)
        {
            // Shown when the state's type shares any flag with the required mask. A null state
            // hides the object.
            if (a_newState != null && (m_requiredType & a_newState.Type) != 0)
            {
                // SetActive is called only when activeSelf differs from the wanted visibility.
                if (!gameObject.activeSelf)
                {
                    gameObject.SetActive(true);
                }
            }
            else
            {
                if (gameObject.activeSelf)
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
