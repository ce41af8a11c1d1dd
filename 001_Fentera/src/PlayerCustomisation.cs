using System.Collections;
using System.Collections.Generic;
using Fentera.Data;
using UnityEngine;

/// <summary>
/// The hero's look as chosen in the profile (gender, origin, style, sigil, colours) and the assets
/// it is built from. Init reads the profile and starts caching the sets and the equipment prefabs
/// of the player's inventory; WaitForCache waits until that is done. A Clear call drops cached
/// sets so the next Init loads them again.
/// </summary>
public class PlayerCustomisation : MonoBehaviour
{
    [SerializeField, AssetBundleLink(typeof(PlayerGenderSet), "player_gender_female", true)]
    private string m_femaleGenderSet;

    [SerializeField, AssetBundleLink(typeof(PlayerGenderSet), "player_gender_male", true)]
    private string m_maleGenderSet;

    /// <summary>
    /// How many hair colours a style offers.
    /// </summary>
    [SerializeField]
    private int m_numHairColours = 4;

    private PlayerGender m_gender = PlayerGender.Female;
    private PlayerEthnicity m_ethnicity = PlayerEthnicity.Caucasian;
    private int m_style;
    private int m_sigil;
    private int m_colour;
    private int m_hairColour;

    private Dictionary<PlayerGender, PlayerGenderSet> m_loadedGenderSets = new Dictionary<PlayerGender, PlayerGenderSet>();
    private PlayerGenderSet m_genderSet;
    private PlayerEthnicitySet m_ethnicitySet;
    private PlayerStyleSet m_styleSet;
    private RuntimeAnimatorController m_animatorController;
    private RuntimeAnimatorController m_trapLevelAnimatorController;

    private int m_cachesRunning;

    public PlayerGender Gender
    {
        get { return m_gender; }
    }

    public PlayerEthnicity Ethnicity
    {
        get { return m_ethnicity; }
    }

    public int Style
    {
        get { return m_style; }
    }

    public int Sigil
    {
        get { return m_sigil; }
    }

    public int Colour
    {
        get { return m_colour; }
    }

    public int HairColour
    {
        get { return m_hairColour; }
    }

    public int NumHairColours
    {
        get { return m_numHairColours; }
    }

    /// <summary>
    /// The set of the current gender; loaded at once when the cache has not got it yet.
    /// </summary>
    public PlayerGenderSet GenderSet
    {
        get
        {
            if (m_genderSet == null)
            {
                m_genderSet = LoadGenderSet(m_gender);
            }
            return m_genderSet;
        }
    }

    public PlayerEthnicitySet EthnicitySet
    {
        get
        {
            if (m_ethnicitySet == null && GenderSet != null)
            {
                m_ethnicitySet = GenderSet.LoadEthnicitySet(m_ethnicity);
            }
            return m_ethnicitySet;
        }
    }

    public PlayerStyleSet StyleSet
    {
        get
        {
            if (m_styleSet == null && GenderSet != null)
            {
                m_styleSet = GenderSet.LoadStyleSet(m_style);
            }
            return m_styleSet;
        }
    }

    public RuntimeAnimatorController AnimatorController
    {
        get
        {
            if (m_animatorController == null && GenderSet != null)
            {
                m_animatorController = GenderSet.LoadAnimatorController();
            }
            return m_animatorController;
        }
    }

    public RuntimeAnimatorController TrapLevelAnimatorController
    {
        get
        {
            if (m_trapLevelAnimatorController == null && GenderSet != null)
            {
                m_trapLevelAnimatorController = GenderSet.LoadTrapLevelAnimatorController();
            }
            return m_trapLevelAnimatorController;
        }
    }

    /// <summary>
    /// The equipment prefabs of the player's inventory; null for an empty slot.
    /// </summary>
    public Weapon Weapon
    {
        get { return InventoryData.Weapon != null ? Resolve(InventoryData.Weapon.Prefab) as Weapon : null; }
    }

    public Shield Shield
    {
        get { return InventoryData.Shield != null ? Resolve(InventoryData.Shield.Prefab) as Shield : null; }
    }

    public Armour Armour
    {
        get { return InventoryData.Armour != null ? Resolve(InventoryData.Armour.Prefab) as Armour : null; }
    }

    public Helm Helm
    {
        get { return InventoryData.Helm != null ? Resolve(InventoryData.Helm.Prefab) as Helm : null; }
    }

    public Artifact Artifact
    {
        get { return InventoryData.Artifact != null ? Resolve(InventoryData.Artifact.Prefab) as Artifact : null; }
    }

    /// <summary>
    /// One entry per ring in the inventory, in the same order.
    /// </summary>
    public Ring[] Rings
    {
        get
        {
            List<Ring.Data> rings = InventoryData.Rings;
            Ring[] result = new Ring[rings != null ? rings.Count : 0];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = rings[i] != null ? Resolve(rings[i].Prefab) as Ring : null;
            }
            return result;
        }
    }

    private Inventory.Data InventoryData
    {
        get { return Player.Instance != null && Player.Instance.InventoryData != null ? Player.Instance.InventoryData : new Inventory.Data(); }
    }

    /// <summary>
    /// Reads the look from the profile and starts caching what it needs. Without a profile the
    /// current values stay.
    /// </summary>
    public void Init()
    {
        ProfileData profile = ProfileManager.Instance != null ? ProfileManager.Instance.Profile : null;
        if (profile != null && profile.CustomisationData != null)
        {
            CustomisationData data = profile.CustomisationData;
            SetGender((PlayerGender)data.Gender);
            SetEthnicity((PlayerEthnicity)data.Ethnicity);
            SetStyle(data.Style);
            m_sigil = data.Sigil;
            m_colour = data.Colour;
            m_hairColour = data.HairColour;
        }

        if (isActiveAndEnabled)
        {
            StartCache(CacheLook());
            StartCache(CacheEquipment());
        }
        else
        {
            // Without a running object nothing can wait for bundles, so everything loads at once.
            CheckLook();
            ResolveEquipment();
        }
    }

    /// <summary>
    /// Waits until every cache started by Init or OnBossBattleDummyEquip is done.
    /// </summary>
    public IEnumerator WaitForCache()
    {
        while (m_cachesRunning > 0)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Drops every cached set.
    /// </summary>
    public void Clear()
    {
        m_loadedGenderSets.Clear();
        ClearGender();
    }

    /// <summary>
    /// Drops the gender set and everything loaded from it.
    /// </summary>
    public void ClearGender()
    {
        m_genderSet = null;
        m_animatorController = null;
        m_trapLevelAnimatorController = null;
        ClearEthnicity();
        ClearStyle();
    }

    public void ClearEthnicity()
    {
        m_ethnicitySet = null;
    }

    public void ClearStyle()
    {
        m_styleSet = null;
    }

    /// <summary>
    /// The boss battle put its own equipment into the inventory; their prefabs are cached before
    /// the player controller is made.
    /// </summary>
    public void OnBossBattleDummyEquip()
    {
        if (isActiveAndEnabled)
        {
            StartCache(CacheEquipment());
        }
        else
        {
            ResolveEquipment();
        }
    }

    public PlayerGenderSet LoadGenderSet(PlayerGender a_gender)
    {
        PlayerGenderSet genderSet;
        if (m_loadedGenderSets.TryGetValue(a_gender, out genderSet) && genderSet != null)
        {
            return genderSet;
        }

        genderSet = null;
        string link = GetGenderSetLink(a_gender);
        if (!string.IsNullOrEmpty(link) && AssetBundleManager.Instance != null)
        {
            GameObject genderObject = AssetBundleManager.Instance.LoadAsset<GameObject>(link);
            if (genderObject != null)
            {
                genderSet = genderObject.GetComponent<PlayerGenderSet>();
            }
        }

        if (genderSet != null)
        {
            m_loadedGenderSets[a_gender] = genderSet;
        }
        else
        {
            Debug.LogWarning("PlayerCustomisation: no gender set for " + a_gender);
        }
        return genderSet;
    }

    /// <summary>
    /// The operation gives the gender set's game object; a set loaded before is handed back at
    /// once, and a missing one gives null.
    /// </summary>
    public AssetBundleLoadAssetOperation LoadGenderSetAsync(PlayerGender a_gender)
    {
        PlayerGenderSet genderSet;
        if (m_loadedGenderSets.TryGetValue(a_gender, out genderSet) && genderSet != null)
        {
            return new AssetBundleLoadAssetOperationSimulation(genderSet.gameObject);
        }

        AssetBundleLoadAssetOperation operation = null;
        string link = GetGenderSetLink(a_gender);
        if (!string.IsNullOrEmpty(link) && AssetBundleManager.Instance != null)
        {
            operation = AssetBundleManager.Instance.LoadAssetAsync<GameObject>(link);
        }
        return operation != null ? operation : new AssetBundleLoadAssetOperationSimulation(null);
    }

    private string GetGenderSetLink(PlayerGender a_gender)
    {
        return a_gender == PlayerGender.Male ? m_maleGenderSet : m_femaleGenderSet;
    }

    /// <summary>
    /// A new gender drops the gender set; the other setters drop only their own set.
    /// </summary>
    private void SetGender(PlayerGender a_gender)
    {
        if (a_gender != m_gender)
        {
            m_gender = a_gender;
            ClearGender();
        }
    }

    private void SetEthnicity(PlayerEthnicity a_ethnicity)
    {
        if (a_ethnicity != m_ethnicity)
        {
            m_ethnicity = a_ethnicity;
            ClearEthnicity();
        }
    }

    private void SetStyle(int a_style)
    {
        if (a_style != m_style)
        {
            m_style = a_style;
            ClearStyle();
        }
    }

    private void StartCache(IEnumerator a_cache)
    {
        ++m_cachesRunning;
        StartCoroutine(RunCache(a_cache));
    }

    private IEnumerator RunCache(IEnumerator a_cache)
    {
        yield return StartCoroutine(a_cache);
        --m_cachesRunning;
    }

    private IEnumerator CacheLook()
    {
        if (m_genderSet == null)
        {
            PlayerGender gender = m_gender;
            AssetBundleLoadAssetOperation operation = LoadGenderSetAsync(gender);
            while (operation.MoveNext())
            {
                yield return operation.Current;
            }

            GameObject genderObject = operation.GetAsset<GameObject>();
            PlayerGenderSet genderSet = genderObject != null ? genderObject.GetComponent<PlayerGenderSet>() : null;
            if (genderSet != null)
            {
                m_loadedGenderSets[gender] = genderSet;
                // The gender may have changed while loading; the set is then only kept for later.
                if (gender == m_gender)
                {
                    m_genderSet = genderSet;
                }
            }
        }

        CheckLook();
    }

    /// <summary>
    /// Loads what is still missing of the look; the sets come from the gender set, which holds
    /// them once loaded.
    /// </summary>
    private void CheckLook()
    {
        if (EthnicitySet == null)
        {
            Debug.LogWarning("PlayerCustomisation: no origin set for " + m_gender + " " + m_ethnicity);
        }
        if (StyleSet == null)
        {
            Debug.LogWarning("PlayerCustomisation: no style set " + m_style + " for " + m_gender);
        }
        if (AnimatorController == null || TrapLevelAnimatorController == null)
        {
            Debug.LogWarning("PlayerCustomisation: missing animator controllers for " + m_gender);
        }
    }

    private IEnumerator CacheEquipment()
    {
        List<EquipmentRef> refs = GetEquipmentRefs();
        for (int i = 0; i < refs.Count; i++)
        {
            EquipmentRef equipmentRef = refs[i];
            if (string.IsNullOrEmpty(equipmentRef.EquipmentPrefabPath) || AssetBundleManager.Instance == null)
            {
                continue;
            }

            // The bundle is loaded without blocking first; resolving then finds it loaded.
            AssetBundleLoadAssetOperation operation = AssetBundleManager.Instance.LoadAssetAsync<GameObject>(equipmentRef.EquipmentPrefabPath);
            if (operation != null)
            {
                while (operation.MoveNext())
                {
                    yield return operation.Current;
                }
            }
            equipmentRef.ResolveEquipmentPrefab();
        }
    }

    private void ResolveEquipment()
    {
        if (AssetBundleManager.Instance == null)
        {
            return;
        }

        List<EquipmentRef> refs = GetEquipmentRefs();
        for (int i = 0; i < refs.Count; i++)
        {
            refs[i].ResolveEquipmentPrefab();
        }
    }

    /// <summary>
    /// The refs of every filled slot of the player's inventory.
    /// </summary>
    private List<EquipmentRef> GetEquipmentRefs()
    {
        List<EquipmentRef> refs = new List<EquipmentRef>();
        Inventory.Data data = InventoryData;
        if (data.Weapon != null) { refs.Add(data.Weapon.Prefab); }
        if (data.Shield != null) { refs.Add(data.Shield.Prefab); }
        if (data.Armour != null) { refs.Add(data.Armour.Prefab); }
        if (data.Helm != null) { refs.Add(data.Helm.Prefab); }
        if (data.Artifact != null) { refs.Add(data.Artifact.Prefab); }
        if (data.Rings != null)
        {
            for (int i = 0; i < data.Rings.Count; i++)
            {
                if (data.Rings[i] != null)
                {
                    refs.Add(data.Rings[i].Prefab);
                }
            }
        }

        refs.RemoveAll(r => r == null);
        return refs;
    }

    private static Equipment Resolve(EquipmentRef a_ref)
    {
        return a_ref != null ? a_ref.ResolveEquipmentPrefab() : null;
    }
}
