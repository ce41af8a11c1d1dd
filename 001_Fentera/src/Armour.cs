using UnityEngine;

/// <summary>
/// The player's body armour. Its model comes in a male and a female cut, put on each of the
/// model's attach nodes named in ModelAttach.
/// </summary>
public class Armour : DefenceEquipment
{
    [System.Serializable]
    public class Data
    {
        public EquipmentCard Card;
        public ArmourRef Prefab;
    }

    [SerializeField, AssetBundleLink(typeof(GameObject), "eq/armour")]
    private string m_maleModel;

    [SerializeField, AssetBundleLink(typeof(GameObject), "eq/armour")]
    private string m_femaleModel;

    /// <summary>
    /// Comma-separated attach node names, e.g. "body,arm_l,arm_r".
    /// </summary>
    [SerializeField]
    private string m_modelAttach = string.Empty;

    public string ModelAttach
    {
        get { return m_modelAttach; }
    }

    /// <summary>
    /// Starts loading the model game object of the given gender's cut; null when that cut has no
    /// link or its bundle cannot be loaded.
    /// </summary>
    public AssetBundleLoadAssetOperation LoadModelPrefabAsync(PlayerGender a_gender)
    {
        string link = a_gender == PlayerGender.Male ? m_maleModel : m_femaleModel;
        if (string.IsNullOrEmpty(link))
        {
            return null;
        }
        return AssetBundleManager.Instance.LoadAssetAsync<GameObject>(link);
    }
}
