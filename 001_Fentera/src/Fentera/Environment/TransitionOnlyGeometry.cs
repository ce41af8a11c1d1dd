using UnityEngine;

namespace Fentera.Environment
{
    public class TransitionOnlyGeometry : MonoBehaviour
    {
        //Static Methods & Variables
        public static TransitionOnlyGeometry Instance { get; private set; }

        /// <summary>
        /// Activate the gameobject.
        /// </summary>
        public static void SetActive(bool a_active)
        {
            // Does nothing while no instance exists; Unity's bool check also treats a destroyed
            // instance as absent.
            if (Instance)
            {
                Instance.gameObject.SetActive(a_active);
            }
        }

        //MonoBehaviour Methods

        /// <summary>
        /// Set instance.
        /// </summary>
        private void Awake()
        {
            // The last instance to wake becomes the shared one.
            Instance = this;
        }

        /// <summary>
        /// Clear instance.
        /// </summary>
        private void OnDestroy()
        {
            Instance = null;
        }
    }
}
