/*
 * Keeps a serialized list of scene objects that are switched off and on together, and outlines
 * them in the editor while the component is selected. DisableAll and EnableAll set each listed
 * object's active state and skip null entries or a null array. CleanObjectsArray compacts the
 * list, and OnDrawGizmosSelected draws a yellow wire box around each object's combined renderer
 * bounds.
 */
using System.Linq;
using UnityEngine;

namespace Fentera.Graphics
{
	public class LowQualityObjectManager : MonoBehaviour
	{
        [SerializeField] 
        private GameObject[] m_objectsToDisable;

        /// <summary>
        /// Removes null or destroyed entries and repeats and keeps the first occurrences in order;
        /// Unity's overloaded != treats destroyed objects as null. Where throws on a null array.
        /// </summary>
        public void CleanObjectsArray()
        {
            m_objectsToDisable = m_objectsToDisable
                .Where(o => o != null)
                .Distinct()
                .ToArray();
        }

	    public void SelectObjects()
	    {
	    }

        public void DisableAll()
        {
            if (m_objectsToDisable != null)
            {
                for (int i = 0; i < m_objectsToDisable.Length; i++)
                {
                    if (m_objectsToDisable[i] != null)
                    {
                        m_objectsToDisable[i].SetActive(false);
                    }
                }
            }
        }

        public void EnableAll()
        {
            if (m_objectsToDisable != null)
            {
                for (int i = 0; i < m_objectsToDisable.Length; i++)
                {
                    if (m_objectsToDisable[i] != null)
                    {
                        m_objectsToDisable[i].SetActive(true);
                    }
                }
            }
        }

		private void OnDrawGizmosSelected() {
			Gizmos.color = new Color(1, 1, 0, 0.5f);
			if (m_objectsToDisable != null) {
				for (int i = 0; i < m_objectsToDisable.Length; i++) {
                    if (m_objectsToDisable[i] != null)
                    {
                        var bounds = GetMaxBounds(m_objectsToDisable[i]);
                        Gizmos.DrawWireCube(bounds.center, bounds.size);
                    }
				}
			}
		}

		/// <summary>
		/// The box starts at zero size on the object's position, so it always contains the pivot;
		/// an object with no renderers gives a zero-size box there.
		/// </summary>
		private Bounds GetMaxBounds(GameObject a_gameobject) {
			var b = new Bounds(a_gameobject.transform.position, Vector3.zero);
			foreach(Renderer r in a_gameobject.GetComponentsInChildren<Renderer>()) {
				b.Encapsulate(r.bounds);
			}
			return b;
		}
	}
}
