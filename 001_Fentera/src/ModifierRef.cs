using UnityEngine;

/// <summary>
/// What a modifier or utility card applies to the player: names the bundle asset of the Modifier
/// prefab and caches it once loaded.
/// </summary>
public class ModifierRef : MonoBehaviour
{
    [SerializeField, AssetBundleLink(typeof(Modifier), "modifiers", true)]
    private string m_modifier;

    private Modifier m_modifierPrefab;


    /// <summary>
    /// Loads the prefab on first use; null when the path is empty or the object has no Modifier.
    /// </summary>
    public Modifier ResolveModifierPrefab()
    {
        if (m_modifierPrefab == null && !string.IsNullOrEmpty(m_modifier))
        {
            GameObject prefab = AssetBundleManager.Instance.LoadAsset<GameObject>(m_modifier);
            if (prefab != null)
            {
                m_modifierPrefab = prefab.GetComponent<Modifier>();
            }
        }
        return m_modifierPrefab;
    }
}
