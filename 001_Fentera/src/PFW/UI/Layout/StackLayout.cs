using UnityEngine;

namespace PFW.UI.Layout
{
    /// <summary>
    /// Stacks the active children of its transform along one axis, a fixed spacing apart, in
    /// sibling order; Reposition lays them out again after children change.
    /// </summary>
    public class StackLayout : MonoBehaviour
    {
        [SerializeField]
        private Vector3 m_spacing = new Vector3(0f, -1f, 0f);

        /// <summary>
        /// Centres the stack on the transform instead of starting at it.
        /// </summary>
        [SerializeField]
        private bool m_centre;

        private void OnEnable()
        {
            Reposition();
        }

        public void Reposition()
        {
            int count = 0;
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).gameObject.activeSelf)
                {
                    count++;
                }
            }

            Vector3 start = m_centre ? -m_spacing * ((count - 1) * 0.5f) : Vector3.zero;
            int slot = 0;
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }
                child.localPosition = start + m_spacing * slot;
                slot++;
            }
        }
    }
}
