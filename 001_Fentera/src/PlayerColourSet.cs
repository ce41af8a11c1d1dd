using UnityEngine;

/// <summary>
/// One clothing colour of one gender: a material for each part of the outfit that takes colour.
/// </summary>
public class PlayerColourSet : MonoBehaviour
{
    /// <summary>
    /// The part of the outfit a PlayerColourTexture colours.
    /// </summary>
    public enum ColourSkinType
    {
        Armor,
        Arms,
        Model,
        Cape,
    }

    [SerializeField]
    private Material m_armorMaterial;

    [SerializeField]
    private Material m_armMaterial;

    [SerializeField]
    private Material m_modelMaterial;

    [SerializeField]
    private Material m_capeMaterial;

    public Material ArmorMaterial
    {
        get { return m_armorMaterial; }
    }

    public Material ArmMaterial
    {
        get { return m_armMaterial; }
    }

    public Material ModelMaterial
    {
        get { return m_modelMaterial; }
    }

    public Material CapeMaterial
    {
        get { return m_capeMaterial; }
    }
}
