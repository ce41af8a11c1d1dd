using System.Collections;
using Fentera.Data;
using UnityEngine;

/// <summary>
/// Shows the hero on the start screen and in the customisation scene. It holds one customisation
/// model per gender, shows the one of the current gender, and passes the chosen values on to it.
/// </summary>
public class CustomisedModelDisplay : MonoBehaviour
{
    public delegate void InitialisedDelegate();

    [SerializeField]
    private CustomisationModel m_femaleModel;

    [SerializeField]
    private CustomisationModel m_maleModel;

    /// <summary>
    /// What the hero wears when no inventory is shown.
    /// </summary>
    [SerializeField]
    private Armour m_defaultArmour;

    /// <summary>
    /// The hood of the fool's disguise, worn until the player has chosen an origin.
    /// </summary>
    [SerializeField]
    private Model m_hoodModelPrefab;

    [SerializeField]
    private LightIntensityTween[] m_characterLights = new LightIntensityTween[0];

    private CustomisationModel m_currentModel;
    private bool m_femaleInitialised;
    private bool m_maleInitialised;
    private bool m_foolDisguise;
    private CustomisationValues m_values;

    /// <summary>
    /// Raised once Init has the models ready.
    /// </summary>
    public InitialisedDelegate OnInitialised;

    public CustomisationModel CurrentModel
    {
        get { return m_currentModel; }
    }

    public LightIntensityTween[] CharacterLights
    {
        get { return m_characterLights; }
    }

    /// <summary>
    /// True once the hood is on.
    /// </summary>
    public bool FoolDisguise
    {
        get { return m_foolDisguise; }
    }

    /// <summary>
    /// Prepares the model of a_gender from the gender set at a_genderSetLink, with the given origin
    /// and style, so showing it later costs nothing.
    /// </summary>
    public IEnumerator Preload(PlayerGender a_gender, string a_genderSetLink, PlayerEthnicity a_ethnicity, int a_style)
    {
        CustomisationModel model = GetModel(a_gender);
        if (model == null || IsInitialised(a_gender))
        {
            yield break;
        }

        PlayerGenderSet genderSet = null;
        if (!string.IsNullOrEmpty(a_genderSetLink) && AssetBundleManager.Instance != null)
        {
            AssetBundleLoadAssetOperation operation = AssetBundleManager.Instance.LoadAssetAsync<GameObject>(a_genderSetLink);
            if (operation != null)
            {
                while (operation.MoveNext())
                {
                    yield return operation.Current;
                }
                GameObject genderObject = operation.GetAsset<GameObject>();
                genderSet = genderObject != null ? genderObject.GetComponent<PlayerGenderSet>() : null;
            }
        }

        if (model.Model == null && genderSet != null && genderSet.ModelPrefab != null)
        {
            model.Setup(genderSet.ModelPrefab, genderSet.EffectSet);
        }
        if (model.Model == null)
        {
            Debug.LogWarning("CustomisedModelDisplay: no model to preload for " + a_gender);
            yield break;
        }

        yield return StartCoroutine(InitModel(model, a_gender, a_ethnicity, null));

        CustomisationValues values = new CustomisationValues();
        values.SetDefaults((int)a_gender, (int)a_ethnicity);
        values.SetValue(CustomisationCard.CustomisationType.Style, a_style);
        model.Refresh(values);
        model.Show(false);
    }

    /// <summary>
    /// Shows the player's hero as the profile has it, in the inventory's equipment when one is
    /// given, and otherwise in the default armour.
    /// </summary>
    public IEnumerator InitStartScreenModel(Inventory.Data a_inventoryData)
    {
        yield return StartCoroutine(ShowPlayerModel(a_inventoryData));
    }

    /// <summary>
    /// Sets the models up for the customisation screen; OnInitialised is raised when they are
    /// ready, never during this call.
    /// </summary>
    public void Init()
    {
        m_foolDisguise = false;
        StartCoroutine(DoInit());
    }

    public void AttachHood()
    {
        if (m_currentModel != null && m_hoodModelPrefab != null)
        {
            m_currentModel.AttachModel(m_hoodModelPrefab);
            m_foolDisguise = true;
        }
    }

    /// <summary>
    /// Waits for the model to be animated, then starts the hood idle under the disguise and the
    /// customisation idle otherwise.
    /// </summary>
    public IEnumerator SetIdleAnimation()
    {
        while (m_currentModel != null && (m_currentModel.Model == null || m_currentModel.Model.Animator == null || m_currentModel.Model.Animator.runtimeAnimatorController == null))
        {
            yield return null;
        }

        if (m_currentModel != null)
        {
            m_currentModel.PlayAnimation(m_foolDisguise ? CustomisationModel.Anim_CustomisationHoodRevealIdle : CustomisationModel.Anim_CustomizationIdle);
        }
    }

    public void ToggleHeadMover(bool a_enable)
    {
        if (m_currentModel != null)
        {
            m_currentModel.ToggleHeadMover(a_enable);
        }
    }

    /// <summary>
    /// Keeps a style index within the styles of a_gender, e.g. 4 becomes 2 for a gender with three
    /// styles.
    /// </summary>
    public int ClampStyle(int a_style, PlayerGender a_gender)
    {
        PlayerGenderSet genderSet = Player.Instance.Customisation.LoadGenderSet(a_gender);
        int count = genderSet != null && genderSet.StyleSets != null ? genderSet.StyleSets.Length : 0;
        return Mathf.Clamp(a_style, 0, Mathf.Max(0, count - 1));
    }

    /// <summary>
    /// Shows the model of the values' gender and gives it the values.
    /// </summary>
    public void UpdateModels(CustomisationValues a_values)
    {
        PlayerGender gender = (PlayerGender)a_values.GetValue(CustomisationCard.CustomisationType.Gender);
        PlayerEthnicity ethnicity = (PlayerEthnicity)a_values.GetValue(CustomisationCard.CustomisationType.Origin);

        CustomisationModel model = GetModel(gender);
        if (model == null)
        {
            return;
        }

        if (model != m_currentModel)
        {
            if (m_currentModel != null)
            {
                m_currentModel.ToggleHeadMover(false);
                m_currentModel.Show(false);
            }

            if (!IsInitialised(gender))
            {
                model.Init(gender, ethnicity, m_defaultArmour);
                model.SetEthnicity(ethnicity, true);
                SetInitialised(gender);
            }

            m_currentModel = model;
            m_currentModel.Show(true);
            m_currentModel.ToggleHeadMover(true);
        }

        m_currentModel.SetEthnicity(ethnicity);
        m_currentModel.Refresh(a_values);

        if (m_values == null)
        {
            m_values = new CustomisationValues();
            m_values.SetDefaults((int)gender, (int)ethnicity);
        }
        m_values.Apply(a_values);
    }

    /// <summary>
    /// Writes the values last shown into the profile, for the options the screen offered.
    /// </summary>
    public void SaveCustomisation()
    {
        if (m_values != null)
        {
            CustomisationHelper.SetCustomisation(GameState_Customisation_In.Settings, m_values);
        }
    }

    private IEnumerator DoInit()
    {
        yield return StartCoroutine(ShowPlayerModel(null));

        if (OnInitialised != null)
        {
            OnInitialised();
        }
    }

    private IEnumerator ShowPlayerModel(Inventory.Data a_inventoryData)
    {
        PlayerCustomisation customisation = Player.Instance.Customisation;
        PlayerGender gender = customisation.Gender;

        CustomisationModel model = GetModel(gender);
        CustomisationModel other = GetModel(gender == PlayerGender.Male ? PlayerGender.Female : PlayerGender.Male);
        if (other != null && other != model)
        {
            other.Show(false);
        }
        if (model == null)
        {
            yield break;
        }

        if (!IsInitialised(gender) || a_inventoryData != null)
        {
            yield return StartCoroutine(InitModel(model, gender, customisation.Ethnicity, a_inventoryData));
        }

        m_currentModel = model;

        CustomisationValues values = new CustomisationValues();
        values.SetToCurrentValues();
        values.SetValue(CustomisationCard.CustomisationType.Style, customisation.Style);
        values.SetValue(CustomisationCard.CustomisationType.Sigil, customisation.Sigil);
        values.SetValue(CustomisationCard.CustomisationType.Colour, customisation.Colour);
        values.SetValue(CustomisationCard.CustomisationType.HairColour, customisation.HairColour);

        model.SetEthnicity(customisation.Ethnicity, true);
        model.Refresh(values);
        model.Show(true);

        m_values = values;
    }

    private IEnumerator InitModel(CustomisationModel a_model, PlayerGender a_gender, PlayerEthnicity a_ethnicity, Inventory.Data a_inventoryData)
    {
        yield return StartCoroutine(a_model.InitAsync(a_gender, a_ethnicity, m_defaultArmour, a_inventoryData));
        a_model.LoadEquipment();
        a_model.SetEthnicity(a_ethnicity, true);
        SetInitialised(a_gender);
    }

    private CustomisationModel GetModel(PlayerGender a_gender)
    {
        return a_gender == PlayerGender.Male ? m_maleModel : m_femaleModel;
    }

    private bool IsInitialised(PlayerGender a_gender)
    {
        return a_gender == PlayerGender.Male ? m_maleInitialised : m_femaleInitialised;
    }

    private void SetInitialised(PlayerGender a_gender)
    {
        if (a_gender == PlayerGender.Male)
        {
            m_maleInitialised = true;
        }
        else
        {
            m_femaleInitialised = true;
        }
    }
}
