using UnityEngine;

/// <summary>
/// What an equipment card equips: names the bundle asset of the equipment prefab and of its
/// optional showcase intro, and caches them once they are loaded.
/// </summary>
public abstract class EquipmentRef : MonoBehaviour
{
    [SerializeField]
    private bool m_skipIntro;

    [SerializeField, AssetBundleLink(typeof(GameObject), "showcase")]
    private string m_intro;

    private Equipment m_equipmentPrefab;
    private ShowCaseDefinition m_introPrefab;

    public abstract Equipment.EquipmentType Type { get; }

    /// <summary>
    /// The bundle path of the equipment prefab.
    /// </summary>
    public abstract string EquipmentPrefabPath { get; }

    /// <summary>
    /// Higher values are preferred when choosing a replacement for unequipped equipment.
    /// </summary>
    public virtual float ReplacementPriority
    {
        get { return 0.0f; }
    }

    public bool SkipIntro
    {
        get { return m_skipIntro; }
    }

    /// <summary>
    /// Loads the prefab on first use and keeps it; null when the path is empty or the loaded object
    /// has no Equipment.
    /// </summary>
    public Equipment ResolveEquipmentPrefab()
    {
        if (m_equipmentPrefab == null && !string.IsNullOrEmpty(EquipmentPrefabPath))
        {
            GameObject prefab = AssetBundleManager.Instance.LoadAsset<GameObject>(EquipmentPrefabPath);
            if (prefab != null)
            {
                m_equipmentPrefab = prefab.GetComponent<Equipment>();
            }
        }
        return m_equipmentPrefab;
    }

    /// <summary>
    /// An empty intro name means this equipment has no intro, so the result is null.
    /// </summary>
    public ShowCaseDefinition ResolveIntro()
    {
        if (string.IsNullOrEmpty(m_intro))
        {
            return null;
        }
        if (m_introPrefab == null)
        {
            GameObject intro = AssetBundleManager.Instance.LoadAsset<GameObject>(m_intro);
            if (intro != null)
            {
                m_introPrefab = intro.GetComponent<ShowCaseDefinition>();
            }
        }
        return m_introPrefab;
    }
}
