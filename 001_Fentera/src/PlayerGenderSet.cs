using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Everything one gender of the hero is built from: the body model and effects, the animator
/// controllers, and the bundle links of its origins, styles and colours. The sets are loaded on
/// first use and kept.
/// </summary>
public class PlayerGenderSet : MonoBehaviour
{
    [SerializeField]
    private Model m_modelPrefab;

    [SerializeField]
    private EffectSet m_effectSet;

    [SerializeField, AssetBundleLink(typeof(RuntimeAnimatorController), "player")]
    private string m_customisationAnimatorController;

    [SerializeField, AssetBundleLink(typeof(RuntimeAnimatorController), "player")]
    private string m_animatorController;

    [SerializeField, AssetBundleLink(typeof(RuntimeAnimatorController), "player")]
    private string m_trapLevelAnimatorController;

    /// <summary>
    /// One link per PlayerEthnicity, in the enum's order.
    /// </summary>
    [SerializeField, AssetBundleLink(typeof(PlayerEthnicitySet), "player")]
    private string[] m_ethnicitySets = new string[0];

    [SerializeField, AssetBundleLink(typeof(PlayerStyleSet), "player")]
    private string[] m_styleSets = new string[0];

    [SerializeField, AssetBundleLink(typeof(PlayerColourSet), "player")]
    private string[] m_colourSets = new string[0];

    [NonSerialized]
    private Dictionary<int, PlayerEthnicitySet> m_loadedEthnicitySets = new Dictionary<int, PlayerEthnicitySet>();
    [NonSerialized]
    private Dictionary<int, PlayerStyleSet> m_loadedStyleSets = new Dictionary<int, PlayerStyleSet>();
    [NonSerialized]
    private Dictionary<int, PlayerColourSet> m_loadedColourSets = new Dictionary<int, PlayerColourSet>();

    public Model ModelPrefab
    {
        get { return m_modelPrefab; }
    }

    public EffectSet EffectSet
    {
        get { return m_effectSet; }
    }

    /// <summary>
    /// The links of the styles; a style index is a position in this array.
    /// </summary>
    public string[] StyleSets
    {
        get { return m_styleSets; }
    }

    /// <summary>
    /// Null for an origin without a set.
    /// </summary>
    public PlayerEthnicitySet LoadEthnicitySet(PlayerEthnicity a_ethnicity)
    {
        return LoadSet(m_ethnicitySets, (int)a_ethnicity, ref m_loadedEthnicitySets);
    }

    /// <summary>
    /// Null for an index outside StyleSets, e.g. -1 for no style.
    /// </summary>
    public PlayerStyleSet LoadStyleSet(int a_style)
    {
        return LoadSet(m_styleSets, a_style, ref m_loadedStyleSets);
    }

    public PlayerColourSet LoadColourSet(int a_colour)
    {
        return LoadSet(m_colourSets, a_colour, ref m_loadedColourSets);
    }

    public RuntimeAnimatorController LoadCustomisationAnimatorController()
    {
        return LoadController(m_customisationAnimatorController);
    }

    /// <summary>
    /// When the controller has no link, the operation gives back null.
    /// </summary>
    public AssetBundleLoadAssetOperation LoadCustomisationAnimatorControllerAsync()
    {
        AssetBundleLoadAssetOperation operation = null;
        if (!string.IsNullOrEmpty(m_customisationAnimatorController) && AssetBundleManager.Instance != null)
        {
            operation = AssetBundleManager.Instance.LoadAssetAsync<RuntimeAnimatorController>(m_customisationAnimatorController);
        }
        return operation != null ? operation : new AssetBundleLoadAssetOperationSimulation(null);
    }

    /// <summary>
    /// The controller the hero uses in combat.
    /// </summary>
    public RuntimeAnimatorController LoadAnimatorController()
    {
        return LoadController(m_animatorController);
    }

    /// <summary>
    /// The controller the hero uses on trap levels.
    /// </summary>
    public RuntimeAnimatorController LoadTrapLevelAnimatorController()
    {
        return LoadController(m_trapLevelAnimatorController);
    }

    private static RuntimeAnimatorController LoadController(string a_link)
    {
        if (string.IsNullOrEmpty(a_link) || AssetBundleManager.Instance == null)
        {
            return null;
        }
        return AssetBundleManager.Instance.LoadAsset<RuntimeAnimatorController>(a_link);
    }

    private static T LoadSet<T>(string[] a_links, int a_index, ref Dictionary<int, T> a_loaded) where T : Component
    {
        if (a_links == null || a_index < 0 || a_index >= a_links.Length)
        {
            return null;
        }

        if (a_loaded == null)
        {
            a_loaded = new Dictionary<int, T>();
        }

        T set;
        if (a_loaded.TryGetValue(a_index, out set) && set != null)
        {
            return set;
        }

        set = null;
        if (!string.IsNullOrEmpty(a_links[a_index]) && AssetBundleManager.Instance != null)
        {
            GameObject setObject = AssetBundleManager.Instance.LoadAsset<GameObject>(a_links[a_index]);
            if (setObject != null)
            {
                set = setObject.GetComponent<T>();
            }
        }

        a_loaded[a_index] = set;
        return set;
    }
}
