/*
 * Chooses one appearance variant at random when the model initialises, weighted by each
 * definition's weight, and applies it. A VariationDefinition bundles a weight with objects to
 * deactivate, objects to activate and material swaps; a MaterialSwap pairs one renderer with the
 * material array it should use. Init sums the weights, rolls once, walks the cumulative intervals
 * to find the chosen definition, then applies its three lists in a fixed order.
 */
using UnityEngine;

public class RandomModelVariation : ModelAttachment {

    [SerializeField]
    private VariationDefinition[] m_variationDefinitions;

    [System.Serializable]
    private class MaterialSwap {
        [SerializeField]
        private Renderer m_renderer;
        [SerializeField]
        private Material[] m_replacementMaterials;

        public Renderer Renderer { get { return m_renderer; } }
        public Material[] ReplacementMaterials { get { return m_replacementMaterials; } }
    }

    [System.Serializable]
    private class VariationDefinition {
        [SerializeField]
        private float m_weight;
        [SerializeField]
        private GameObject[] m_enableGameObjects;
        [SerializeField]
        private MaterialSwap[] m_materialSwaps;
        [SerializeField]
        private GameObject[] m_disableGameObjects;

        public GameObject[] EnableGameObjects { get { return m_enableGameObjects; } }
        public MaterialSwap[] MaterialSwaps { get { return m_materialSwaps; } }
        public GameObject[] DisableGameObjects { get { return m_disableGameObjects; } }
        public float Weight { get { return m_weight; } }
    }

    public override void Init(Model a_model, IModelOwner a_owner) {
        float totalWeight = 0.0f;
        for (int i = 0; i < m_variationDefinitions.Length; ++i) {
            totalWeight += m_variationDefinitions[i].Weight;
        }
        // Weighted roll: with weights 1 and 3 the total is 4, and a roll of 2.5 falls in the
        // interval (1, 4], so the second definition is chosen.
        float roll = Random.Range(0f, totalWeight);
        // The first definition is the fallback when no interval matches, for instance a roll of
        // exactly 0, which fails the strict roll > sum test; the array needs at least one entry
        // for this indexing.
        VariationDefinition variationDefinition = m_variationDefinitions[0];
        float sum = 0.0f;
        for (int i = 0; i < m_variationDefinitions.Length; ++i) {
            float nextSum = sum + m_variationDefinitions[i].Weight;
            if (roll > sum && roll <= nextSum) {
                variationDefinition = m_variationDefinitions[i];
                break;
            }
            sum = nextSum;
        }

        // Deactivation runs before activation, so an object listed in both ends up active.
        foreach (GameObject disableObject in variationDefinition.DisableGameObjects) {
            disableObject.SetActive(false);
        }
        foreach (GameObject enableObject in variationDefinition.EnableGameObjects) {
            enableObject.SetActive(true);
        }
        // Assigning sharedMaterials replaces the renderer's whole material array with the listed
        // shared assets.
        foreach (MaterialSwap swap in variationDefinition.MaterialSwaps) {
            swap.Renderer.sharedMaterials = swap.ReplacementMaterials;
        }
    }
}
