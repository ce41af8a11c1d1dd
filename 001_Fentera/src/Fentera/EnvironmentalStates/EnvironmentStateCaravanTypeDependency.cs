/*
 * Shows its GameObject while a given state's caravan flags share at least one bit with the
 * required flags, and hides it otherwise, including when the state is null. OnStateChanged must be
 * called from outside.
 */
using UnityEngine;

namespace Fentera.EnvironmentalStates
{
    public class EnvironmentStateCaravanTypeDependency : MonoBehaviour
    {
        [SerializeField]
        private EnvironmentStateCaravanType m_requiredType;

        //PROPERTIES
        public EnvironmentStateCaravanType RequiredType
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
            // Example: required A|B and a state of B match. A required value of None never
            // matches.
            if (a_newState != null && (m_requiredType & a_newState.CaravanType) != 0)
            {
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
