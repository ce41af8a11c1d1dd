/*
 * Marks a volume with a minimum face size limited to 0–10 and, while selected, draws a yellow wire
 * box from the transform's position and local scale.
 */
using UnityEngine;

namespace Fentera.GI
{
    [ExecuteInEditMode]
    public class GIVolume : MonoBehaviour
    {
        [SerializeField, Range(0f, 10f)] float m_minimumFaceSize = 0.8f;
        public float MinimumFaceSize { get { return m_minimumFaceSize; } }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireCube(transform.position, transform.localScale);
        }
    }
}
