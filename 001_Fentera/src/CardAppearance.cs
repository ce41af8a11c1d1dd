using UnityEngine;

/// <summary>
/// A library asset with the face materials a card can wear: its normal faces, darkened faces for
/// cards that cannot act, and the faces used when it is dealt as a chance card. A card picks one
/// of each by a stable hash, so the same card always wears the same variant.
/// </summary>
public class CardAppearance : MonoBehaviour, IAsset
{
    [SerializeField]
    private string m_id;

    [SerializeField]
    [HideInInspector]
    private string m_assetGuid;

    [SerializeField]
    private Material[] m_materials = new Material[0];

    [SerializeField]
    private Material[] m_darkenMaterials = new Material[0];

    [SerializeField]
    private Material[] m_chanceMaterials = new Material[0];

    public string AssetId
    {
        get { return m_id; }
    }

    public string AssetGuid
    {
        get { return m_assetGuid; }
    }

    /// <summary>
    /// Null when the appearance has no normal materials.
    /// </summary>
    public Material GetMaterial(int a_hash)
    {
        return Pick(m_materials, a_hash);
    }

    /// <summary>
    /// Null when the appearance has no darkened materials; the card then keeps its default face.
    /// </summary>
    public Material GetDarkenMaterial(int a_hash)
    {
        return Pick(m_darkenMaterials, a_hash);
    }

    /// <summary>
    /// Falls back to the normal materials when the appearance has no chance materials.
    /// </summary>
    public Material GetChanceMaterial(int a_hash)
    {
        Material material = Pick(m_chanceMaterials, a_hash);
        return material != null ? material : GetMaterial(a_hash);
    }

    private static Material Pick(Material[] a_materials, int a_hash)
    {
        if (a_materials == null || a_materials.Length == 0)
        {
            return null;
        }
        // Widened before taking the absolute value so int.MinValue cannot overflow.
        long index = System.Math.Abs((long)a_hash) % a_materials.Length;
        return a_materials[index];
    }
}
