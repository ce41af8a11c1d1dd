using UnityEngine;

/// <summary>
/// Hands out this object's own copy of its renderer's material, so that tweening it (offsets,
/// colours) leaves the shared material and the other users of it alone. The copy is made on first
/// use and destroyed with the object.
/// </summary>
public class MaterialInstanceRef : MonoBehaviour
{
    #region Inspector Variables

    [SerializeField]
    private Renderer m_renderer;
    [SerializeField]
    private int m_materialIndex;

    #endregion

    #region Member Variables

    private Material m_materialInstance;

    #endregion

    #region Properties

    /// <summary>
    /// The material copy; null when there is no renderer or no material at the index.
    /// </summary>
    public Material MaterialInstance
    {
        get
        {
            if (m_materialInstance == null)
            {
                m_materialInstance = CreateInstance();
            }
            return m_materialInstance;
        }
    }

    #endregion

    #region Unity Functions

    private void OnDestroy()
    {
        if (m_materialInstance != null)
        {
            Destroy(m_materialInstance);
            m_materialInstance = null;
        }
    }

    #endregion

    #region Private Functions

    private Material CreateInstance()
    {
        Renderer renderer = m_renderer != null ? m_renderer : GetComponent<Renderer>();
        if (renderer == null)
        {
            return null;
        }

        Material[] materials = renderer.sharedMaterials;
        if (materials == null || m_materialIndex < 0 || m_materialIndex >= materials.Length || materials[m_materialIndex] == null)
        {
            return null;
        }

        Material instance = new Material(materials[m_materialIndex]);
        instance.name = materials[m_materialIndex].name + " (Instance)";
        materials[m_materialIndex] = instance;
        renderer.sharedMaterials = materials;
        return instance;
    }

    #endregion
}
