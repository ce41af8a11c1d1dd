/*
 * Randomly assembles a skeleton head at Start. One skull is activated from the regular and special
 * pools taken together. Optional pieces are then rolled independently against their own chances.
 * Accessories are rolled only when a regular skull is picked, while the jaw and the other pieces
 * are rolled every time.
 */
using UnityEngine;

public class SkeletonHead : MonoBehaviour {
    [SerializeField]
    private GameObject[] m_skulls;
    [SerializeField]
    private GameObject[] m_specialSkulls;
    [SerializeField]
    private ObjectChance[] m_skullAccessories = null;
    [SerializeField]
    private ObjectChance m_jaw;
    [SerializeField]
    private ObjectChance[] m_others;

    [System.Serializable]
    public class ObjectChance {
        public GameObject Object;
        public float Chance;
    }

    void Start() {
        int skullCount = m_skulls.Length + m_specialSkulls.Length;
        // Every skull across both pools has equal odds; with 3 regular and 1 special, the special
        // skull is picked about one time in four.
        int skull = Random.Range(0, skullCount);
        if (skull < m_skulls.Length) {
            GameObject skullObject = m_skulls[skull];
            if (skullObject != null) {
                skullObject.SetActive(true);
            }
            // Skull accessories apply only to regular skulls; special skulls skip them.
            foreach (ObjectChance accessory in m_skullAccessories) {
                if (Random.value <= accessory.Chance) {
                    accessory.Object.SetActive(true);
                }
            }
        } else {
            GameObject skullObject = m_specialSkulls[skull - m_skulls.Length];
            if (skullObject != null) {
                skullObject.SetActive(true);
            }
        }

        // Each piece is rolled independently against its Chance, so a Chance of 1 or more always
        // passes.
        if (Random.value <= m_jaw.Chance) {
            m_jaw.Object.SetActive(true);
        }

        foreach (ObjectChance other in m_others) {
            if (Random.value <= other.Chance) {
                other.Object.SetActive(true);
            }
        }
    }
}
