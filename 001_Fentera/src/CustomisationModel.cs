/*
 * Drives the customisable player model shown during character customisation, applying gender,
 * origin, style, sigil, armour colour and hair colour choices to an AnimatedProp's Model. Init or
 * InitAsync stores the gender, default armour and optional inventory data, and seeds
 * CustomisationValues with defaults. It then loads the gender set, loads the default armour only
 * when no inventory data was given, and sets the customisation animator. SetEthnicity marks the
 * model dirty, and Refresh applies changes: the head swap on the dirty flag, and style, sigil,
 * colour and hair colour only when CustomisationValues reports that value changed. Heads per
 * origin and style pieces are kept and reactivated rather than rebuilt.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Fentera;
using UnityEngine;

public class CustomisationModel : AnimatedProp
{
  public static readonly string Anim_CustomizationIdle = "CustomizationIdle";
  public static readonly string Anim_CustomizationHood = "CustomizationHoodReveal";
  public static readonly string Anim_CustomisationHoodRevealIdle = "CustomisationHoodRevealIdle";
  public static readonly string Anim_CustomisationTurn = "CustomisationTurn";
  public static readonly string Anim_CustomisationTurnIdle = "CustomisationTurnIdle";

  /// <summary>
  /// Used only by LoadEquipment, and only when inventory data was supplied at init.
  /// </summary>
  [SerializeField] private Inventory m_inventory;
  [SerializeField] private CustomisedModelHeadMover m_headMover;

  private PlayerGender m_gender;
  private CustomisationValues m_currentValues;
  private Model m_originHeadModel;
  /// <summary>
  /// The style set's attach entries currently applied; Refresh disables their instances when the
  /// style changes.
  /// </summary>
  private Model.PrefabAttach[] m_StyleModel;
  private List<Model> m_armorAttachModels;
  /// <summary>
  /// Head models created per origin, left inactive while not shown, so switching back reuses the
  /// instance instead of creating a new one.
  /// </summary>
  private Dictionary<PlayerEthnicity, Model> m_loadedHeads;
  private Armour m_defaultArmour;
 
  /// <summary>
  /// Last armour clone created by LoadArmour; UpdateSigil works on this one only.
  /// </summary>
  private Model m_armorModel;
  private PlayerGenderSet m_currentGenderSet;
  private PlayerEthnicitySet m_currentEthnicitySet;
  private PlayerColourSet m_currentColourSet;
  private PlayerStyleSet m_currentStyleSet;

  /// <summary>
  /// Set by SetEthnicity or the IsDirty setter; the next Refresh rebuilds head, skin and eye
  /// materials and clears it.
  /// </summary>
  private bool m_isDirty;
  /// <summary>
  /// Once true, later Init or InitAsync calls skip loading the default armour again.
  /// </summary>
  private bool m_armourLoaded;
  private Inventory.Data m_inventoryData;
  private Model m_attachedModel;

  public PlayerGender Gender
  {
    get { return m_gender; }
  }

  public PlayerEthnicity Ethnicity
  {
    // Reads the Origin slot of the current values, so it works only after Init or InitAsync has
    // created them.
    get { return (PlayerEthnicity)m_currentValues.GetValue(CustomisationCard.CustomisationType.Origin); }
  }

  public CustomisationValues CurrentValues
  {
    get { return m_currentValues; }
  }

  public PlayerGenderSet CurrentGenderSet
  {
    get { return m_currentGenderSet; }
  }

  public PlayerEthnicitySet CurrentEthnicitySet
  {
    get { return m_currentEthnicitySet; }
  }

  public bool IsDirty
  {
    set { m_isDirty = value; }
  }

  /// <summary>
  /// Coroutine form of Init that waits until the gender set, default armour and animator controller
  /// are loaded, so the idle trigger fires only once all are ready.
  /// </summary>
  public IEnumerator InitAsync(PlayerGender a_gender, PlayerEthnicity a_origin,
                               Armour a_defaultArmour, Inventory.Data a_inventoryData = null)
  {
    m_gender = a_gender;
    m_inventoryData = a_inventoryData;
    m_currentValues = new CustomisationValues();
    m_currentValues.SetDefaults((int)a_gender, (int)a_origin);
    m_defaultArmour = a_defaultArmour;
    m_loadedHeads = new Dictionary<PlayerEthnicity, Model>();
    yield return StartCoroutine(InitModelAsync());
  }

  private IEnumerator InitModelAsync()
  {
    var genderLoadOp = Player.Instance.Customisation.LoadGenderSetAsync(m_gender);
    // The load operation is stepped by hand, passing each of its steps to Unity, so this coroutine
    // resumes only when the asset is available.
    while ( genderLoadOp.MoveNext() ) { yield return genderLoadOp.Current; }

    var genderGO = genderLoadOp.GetAsset<GameObject>();
    m_currentGenderSet = genderGO.GetComponent<PlayerGenderSet>();

    //if we are not supplying equipment then instance the default armour objects
    if ( m_inventoryData == null && !m_armourLoaded )
    {
      // Waited on here, unlike in InitModel, so the armour exists before the animator is assigned.
      yield return StartCoroutine(LoadArmour(m_gender, m_defaultArmour));
    }

    Animator animator = Model.Animator;
    if ( animator != null )
    {
      var animationLoadOp = m_currentGenderSet.LoadCustomisationAnimatorControllerAsync();
      while ( animationLoadOp.MoveNext() ) { yield return animationLoadOp.Current; }

      animator.runtimeAnimatorController = animationLoadOp.GetAsset<RuntimeAnimatorController>();
    }


    PlayAnimation(Anim_CustomizationIdle);
  }

  /// <summary>
  /// Synchronous setup: the gender set and animator controller load at once, but default armour
  /// loads in a coroutine that may finish after this returns, so UpdateColour and UpdateSigil can
  /// find no armour yet.
  /// </summary>
  public void Init(PlayerGender a_gender, PlayerEthnicity a_origin,
                   Armour a_defaultArmour, Inventory.Data a_inventoryData = null)
  {
    m_gender = a_gender;
    m_inventoryData = a_inventoryData;
    m_currentValues = new CustomisationValues();
    m_currentValues.SetDefaults((int)a_gender, (int)a_origin);
    m_defaultArmour = a_defaultArmour;
    m_loadedHeads = new Dictionary<PlayerEthnicity, Model>();
    InitModel();
  }

  public void Show(bool show)
  {
    // Hiding deactivates only the Model's GameObject; on showing again the idle trigger is
    // replayed and the current style's hair mask is reapplied to the head.
    Model.gameObject.SetActive(show);
    if ( show )
    {
      PlayAnimation(Anim_CustomizationIdle);

      if ( m_currentStyleSet != null )
      {
        UpdateHairOcclusion(CurrentEthnicitySet, m_currentStyleSet);
      }
    }
  }

  public void PlayAnimation(string a_animationName)
  {
    Model.AnimatorProxy.Trigger(a_animationName);
  }

  public void ToggleHeadMover(bool a_enable)
  {
    if ( m_headMover != null )
    {
      // Disabling hands the head mover a null animator rather than switching the component off.
      m_headMover.SetAnimator(a_enable ? Model.Animator : null);
    }
  }

  private void InitModel()
  {
    m_currentGenderSet = Player.Instance.Customisation.LoadGenderSet(m_gender);

    //if we are not supplying equipment then instance the defaylt armour objects
    if ( m_inventoryData == null && !m_armourLoaded )
    {
      // Started without waiting, so armour attachments appear some frames later.
      StartCoroutine(LoadArmour(m_gender, m_defaultArmour));
    }

    Animator animator = Model.Animator;
    if ( animator != null )
    {
      animator.runtimeAnimatorController = m_currentGenderSet.LoadCustomisationAnimatorController();
    }

    PlayAnimation(Anim_CustomizationIdle);
  }

  private IEnumerator LoadArmour(PlayerGender a_gender, Armour a_defaultArmour)
  {
    var modelLoadOp = a_defaultArmour.LoadModelPrefabAsync(a_gender);
    while ( modelLoadOp.MoveNext() ) { yield return modelLoadOp.Current; }

    var armourModelGO = modelLoadOp.GetAsset<GameObject>();

    Model armourModel = armourModelGO.GetComponent<Model>();

    // The list is replaced on each load, so the skin and colour passes see only armour from the
    // latest load.
    m_armorAttachModels = new List<Model>();

    if ( armourModel != null )
    {
      // ModelAttach is a comma-separated list of attach node names, split without trimming. Each
      // name found on the model gets its own clone of the armour prefab, names not found are
      // skipped, and m_armorModel ends up as the last clone made.
      string[] attachmentSplt = a_defaultArmour.ModelAttach.Split(',');
      foreach ( string attach in attachmentSplt )
      {
        Transform attachNode = Model.FindAttachNode(attach);
        if ( attachNode )
        {
          Model clonedModel = Model.Create(armourModel, attachNode, this);
          m_armorAttachModels.Add(clonedModel);
          m_armorModel = clonedModel;
        }
      }
    }

    // Set even when the prefab had no Model component and nothing was attached.
    m_armourLoaded = true;
  }

  public void SetEthnicity(PlayerEthnicity a_ethnicity, bool force = false)
  {
    // SetValue reports whether the stored origin changed; force reloads the ethnicity set even
    // when it did not, such as when the default origin already equals the chosen one.
    bool isDirty = m_currentValues.SetValue(CustomisationCard.CustomisationType.Origin, (int)a_ethnicity);
    if ( isDirty || force )
    {
      m_currentEthnicitySet = m_currentGenderSet.LoadEthnicitySet(a_ethnicity);
      // Only marks the model; the head and materials change on the next Refresh.
      m_isDirty = true;
    }
  }

  public void LoadEquipment()
  {
    // Equipment comes from the inventory only when inventory data was given at init; otherwise the
    // default armour from LoadArmour is what the model wears.
    if ( m_inventoryData != null && m_inventory != null )
    {
      m_inventory.Init(m_inventoryData);
      m_inventory.CreateArmour();
      m_inventory.CreateHelm();
    }
  }

  public void HideHood()
  {
    // Nothing happens until AttachModel has supplied a hood.
    if ( m_attachedModel != null )
    {
      StartCoroutine(FadeHood());
    }
  }

  private IEnumerator FadeHood()
  {
    List<Material> materials = new List<Material>();

    foreach ( var skinnedAttachment in m_attachedModel.SkinnedAttachments )
    {
      // Reading material gives each renderer its own material instance, so the fade leaves the
      // shared material alone.
      var m = skinnedAttachment.GetComponent<SkinnedMeshRenderer>().material;
      m.EnableKeyword("FADEOUT_ON");
      materials.Add(m);
    }

    float startTime = Time.time;
    float duration = 0.3f;
    float percent = 0f;
    while ( percent < 1f )
    {
      yield return null;

      // Strength rises linearly from 0 to 1 over 0.3 seconds, so 0.15 s after the start it is 0.5.
      // The first value is set a frame after the call, and the clamp makes the last pass write
      // exactly 1.
      percent = Mathf.Clamp01((Time.time - startTime) / duration);

      for ( int i = 0; i < materials.Count; i++ )
      {
        materials[i].SetFloat("_FadeoutStrength", percent);
      }
    }

    foreach ( var skinnedAttachment in m_attachedModel.SkinnedAttachments )
    {
      // After the fade the renderers are switched off; the faded materials keep their strength of
      // 1.
      skinnedAttachment.GetComponent<SkinnedMeshRenderer>().enabled = false;
    }
  }

  /// <summary>
  /// The dirty branch reads m_currentEthnicitySet, so SetEthnicity must run before the first dirty
  /// Refresh. After that, each customisation type is copied from a_values into the current values,
  /// and its visual update runs only if the copy changed something.
  /// </summary>
  public void Refresh(CustomisationValues a_values)
  {
    //dirty flag, disable all other models
    if ( m_isDirty )
    {
      m_currentValues.MarkAsDirty();
      if ( m_originHeadModel != null )
      {
        m_originHeadModel.gameObject.SetActive(false);
      }

      Model headModel = null;
      // A cached head is reactivated; otherwise one is created under the model from the ethnicity
      // set's prefab and cached. A set without a head prefab leaves no head and caches nothing.
      if ( !m_loadedHeads.TryGetValue(Ethnicity, out headModel) )
      {
        if ( m_currentEthnicitySet.HeadModelPrefab != null )
        {
          headModel = Model.Create(m_currentEthnicitySet.HeadModelPrefab, Model.transform, this);
          m_loadedHeads[Ethnicity] = headModel;
        }
      }
      else
      {
        headModel.gameObject.SetActive(true);
      }

      // This can be null when the set has no head prefab and none is cached; the next line allows
      // for that.
      m_originHeadModel = headModel;

      //check to see if the head model has a skin replacement script
      PlayerSkinReplacement replacement = m_originHeadModel != null ? m_originHeadModel.GetComponentInChildren<PlayerSkinReplacement>() : null;
      if ( replacement != null )
      {
        // Runs on every dirty refresh, for a cached or a new head, so the skin follows the current
        // origin.
        replacement.ApplySkinReplacement();
      }

      //check to see if the armor has any skin replacement scripts
      if ( m_armorAttachModels != null )
      {
        foreach ( var model in m_armorAttachModels )
        {
          foreach ( var skinnedAttachment in model.SkinnedAttachments )
          {
            PlayerSkinMaterial skinMaterial = skinnedAttachment.GetComponentInChildren<PlayerSkinMaterial>();
            if ( skinMaterial != null )
            {
              // Armour pieces that show skin take the current ethnicity's skin material, and any
              // skin replacement on them is applied from the armour model's PlayerSkin.
              skinMaterial.Apply(m_currentEthnicitySet.SkinMaterial);
            }

            PlayerSkinReplacement armorReplacement = skinnedAttachment.GetComponentInChildren<PlayerSkinReplacement>();
            if ( armorReplacement != null )
            {
              var skin = model.GetComponentInChildren<PlayerSkin>();
              armorReplacement.Apply(skin);
            }
          }
        }
      }

      if ( m_currentEthnicitySet.EyeMaterial != null )
      {
        // Eye renderers share the origin's eye material; with none set, the eyes keep their
        // current one.
        var eyeAttachmentNodes = Model.FindMultiAttachNode("eyes");
        foreach ( var eyeNode in eyeAttachmentNodes )
        {
          var renderer = eyeNode.GetComponent<Renderer>();
          renderer.sharedMaterial = m_currentEthnicitySet.EyeMaterial;
        }
      }

      m_isDirty = false;
    }

    //in case the values being passed are not the current ones we need to update

    bool isStyleDirty = m_currentValues.SetValue(CustomisationCard.CustomisationType.Style, a_values);
    if ( isStyleDirty )
    {
      PlayerStyleSet prevStyle = m_currentStyleSet;
      m_currentStyleSet = CurrentGenderSet.LoadStyleSet(m_currentValues.GetValue(CustomisationCard.CustomisationType.Style));
      // Reloading the same set counts as no change, so its instances are neither disabled nor
      // re-enabled.
      var diffStyle = prevStyle != m_currentStyleSet;

      //Disable the old style models
      if ( m_StyleModel != null )
      {
        if ( diffStyle )
        {
          for ( int i = 0; i < m_StyleModel.Length; ++i )
          {
            var attach = m_StyleModel[i];
            if ( attach.Instance != null )
            {
              attach.Instance.gameObject.SetActive(false);
              var replacementModel = attach.Instance.GetComponent<Model>();

              if ( replacementModel != null )
              {
                foreach ( var skinnedAttachment in replacementModel.SkinnedAttachments )
                {
                  PlayerSkinReplacement black = skinnedAttachment.GetComponent<PlayerSkinReplacement>();
                  if ( black != null )
                  {
                    PlayerSkin playerSkin = Model.gameObject.GetComponent<PlayerSkin>();
                    // Removes the outgoing piece's skin replacement from the body's PlayerSkin as
                    // it is hidden.
                    black.Clear(playerSkin);
                  }
                }
              }
            }
          }
        }
      }

      if ( m_currentStyleSet != null )
      {
        PlayerSkin skin = Model.gameObject.GetComponent<PlayerSkin>();
        // The new renderer list starts from the helm group's current renderers and gains those of
        // newly created pieces; reactivated pieces are not added again.
        List<Renderer> renderers = new List<Renderer>(skin.HelmSkinGroup.Renderers);
        // apply new style
        foreach ( Model.PrefabAttach prefabAttach in m_currentStyleSet.m_playerStyles )
        {
          if ( prefabAttach.m_prefab != null )
          {
            // Instances are stored on the style set's own attach entries, so each piece is created
            // once and reused when that style is chosen again.
            if ( prefabAttach.Instance == null )
            {
              // Pieces go under the helm group's parent when it has one, otherwise under the
              // attach node the entry names.
              var parentNode = skin.HelmSkinGroup.Parent != null ?
                               skin.HelmSkinGroup.Parent : Model.FindAttachNode(prefabAttach.m_attachTo);
              prefabAttach.Instance = ObjectUtils.Instantiate(prefabAttach.m_prefab, parentNode,
                                                              false);
              var replacementModel = prefabAttach.Instance.GetComponent<Model>();
              if ( replacementModel != null )
              {
                // Pieces with their own Model are initialised against this prop; pieces without
                // one take the dynamic-bone path below.
                replacementModel.Init(this, null);
                renderers.AddRange(prefabAttach.Instance.GetComponentsInChildren<Renderer>());
              }
              else
              {
                // Updates the colliders for the hair.
                var bone = prefabAttach.Instance.GetComponent<DynamicBone>();
                if( bone )                  
                {
                  var dynamicBoneColliders = Model.gameObject.GetComponentsInChildren<DynamicBoneCollider>();
                  // The bone's colliders become every DynamicBoneCollider on the body whose layer
                  // equals the entry's dynamic bone layer, replacing any set before.
                  bone.m_Colliders = dynamicBoneColliders.Where( c => c.m_layer == prefabAttach.m_dynamicBoneLayer ).ToList();
                }
                renderers.AddRange(prefabAttach.Instance.GetComponentsInChildren<Renderer>());
              }
            }
            else if ( diffStyle )
            {
              //check to see if the head model has a skin replacement script
              prefabAttach.Instance.gameObject.SetActive(true);
              var replacementModel = prefabAttach.Instance.GetComponent<Model>();
              if ( replacementModel != null )
              {
                foreach ( var skinnedAttachment in replacementModel.SkinnedAttachments )
                {
                  PlayerSkinReplacement skinMat = skinnedAttachment.GetComponent<PlayerSkinReplacement>();

                  if ( skinMat != null )
                  {
                    skinMat.ApplySkinReplacement();
                  }
                }
              }
            }
          }
        }
        // Not sure why the order matters, but lets only set these renderers
        // when the pieces have been attached to the player.
        skin.HelmSkinGroup.Renderers = renderers.ToArray();

        // Kept so the next style change knows which instances to disable.
        m_StyleModel = m_currentStyleSet.m_playerStyles;
      }
    }

    //apply the hair occlusion of the current style to the head model
    if ( m_currentStyleSet != null )
    {
      // Runs on every Refresh, not only after a style change, so a head swapped in the dirty
      // branch gets the current style's hair mask.
      UpdateHairOcclusion(CurrentEthnicitySet, m_currentStyleSet);
    }

    bool isSigilDirty = m_currentValues.SetValue(CustomisationCard.CustomisationType.Sigil, a_values);
    if ( isSigilDirty )
    {
      // Does nothing until an armour clone exists.
      UpdateSigil();
    }

    //colours
    bool isColourDirty = m_currentValues.SetValue(CustomisationCard.CustomisationType.Colour, a_values);
    if ( isColourDirty )
    {
      // The colour and hair colour indices are read back from the current values after the copy.
      UpdateColour(m_currentValues.GetValue(CustomisationCard.CustomisationType.Colour));
    }

    //hair colours
    bool isHairColourDirty = m_currentValues.SetValue(CustomisationCard.CustomisationType.HairColour, a_values);
    if ( isHairColourDirty )
    {
      UpdateHairColour(m_currentValues.GetValue(CustomisationCard.CustomisationType.HairColour));
    }
  }

  /// <summary>
  /// Refreshes the last armour clone's accessories, then gives its sigil component the current
  /// Sigil value.
  /// </summary>
  private void UpdateSigil()
  {
    if ( m_armorModel != null )
    {
      m_armorModel.UpdateAccessories(this);
      ModelAttachmentSigil attachmentSigil = m_armorModel.GetComponentInChildren<ModelAttachmentSigil>();
      if ( attachmentSigil != null )
      {
        attachmentSigil.SetCustomSigil(this, m_currentValues.GetValue(CustomisationCard.CustomisationType.Sigil));
      }
    }
  }

  private void UpdateHairOcclusion(PlayerEthnicitySet a_playerEthnicity, PlayerStyleSet a_playerStyle)
  {
    // Each skinned attachment on the head that has a hair occlusion component receives the style's
    // hair blend mask; without a head nothing happens.
    if ( m_originHeadModel != null )
    {
      foreach ( var item in m_originHeadModel.SkinnedAttachments )
      {
        PlayerHairOcclusion occlusion = item.GetComponent<PlayerHairOcclusion>();
        if ( occlusion != null )
        {
          occlusion.Apply(a_playerStyle.m_hairBlendMask);
        }
      }
    }
  }

  /// <summary>
  /// The created hood is the one HideHood fades; a second call replaces that reference.
  /// </summary>
  public void AttachModel(Model a_model)
  {
    //Custom Hood gets added to the body model
    m_attachedModel = Model.Create(a_model, Model.transform, this);
  }

  /// <summary>
  /// The copy goes under the animator's transform, keeps the source name, and has its bones
  /// remapped onto that hierarchy so it deforms with the body.
  /// </summary>
  public void AttachSkinnedMesh(SkinnedAttachment a_skinnedAttachment)
  {
    Transform parentDest = Model.Animator.transform;
    SkinnedAttachment instance = ObjectUtils.Instantiate(a_skinnedAttachment,
                                                         parentDest, false);
    instance.name = a_skinnedAttachment.name;
    instance.RemapBones(parentDest);
  }

  /// <summary>
  /// Applies the colour set for the given index to each PlayerColourTexture on the armour clones,
  /// then to the first PlayerColourTexture found under the model itself.
  /// </summary>
  public void UpdateColour(int a_colour)
  {
    //get the colour set
    m_currentColourSet = m_currentGenderSet.LoadColourSet(a_colour);

    //change colours
    //apply any colour replacements
    if ( m_armorAttachModels != null )
    {
      foreach ( var model in m_armorAttachModels )
      {
        foreach ( var skinnedAttachment in model.SkinnedAttachments )
        {
          PlayerColourTexture[] colourTextures = skinnedAttachment.GetComponentsInChildren<PlayerColourTexture>();
          if ( colourTextures != null )
          {
            foreach ( PlayerColourTexture tex in colourTextures )
            {
              UpdateFromSet(m_currentColourSet, tex);
            }
          }
        }
      }
    }

    PlayerColourTexture skinTex = Model.GetComponentInChildren<PlayerColourTexture>();
    if ( skinTex != null )
    {
      UpdateFromSet(m_currentColourSet, skinTex);
    }
  }

  public void UpdateHairColour(int a_hairColour)
  {
    // Every PlayerHairColour under the model gets the same index, including any style pieces
    // parented beneath it.
    PlayerHairColour[] playerHairs = Model.GetComponentsInChildren<PlayerHairColour>();
    foreach ( PlayerHairColour hair in playerHairs )
    {
      hair.Apply(a_hairColour);
    }
  }

  private void UpdateFromSet(PlayerColourSet a_colourSet, PlayerColourTexture a_colour)
  {
    // Each texture takes the material for its own slot; a material type other than these four is
    // left unchanged.
    switch ( a_colour.MaterialType )
    {
      case PlayerColourSet.ColourSkinType.Armor:
        a_colour.Apply(a_colourSet.ArmorMaterial);
        break;

      case PlayerColourSet.ColourSkinType.Arms:
        a_colour.Apply(a_colourSet.ArmMaterial);
        break;

      case PlayerColourSet.ColourSkinType.Model:
        a_colour.Apply(a_colourSet.ModelMaterial);
        break;

      case PlayerColourSet.ColourSkinType.Cape:
        a_colour.Apply(a_colourSet.CapeMaterial);
        break;
    }
  }
}
