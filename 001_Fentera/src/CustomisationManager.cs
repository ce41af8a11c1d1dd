/*
 * Spawns companion previews in the customisation scene. It also hands the scene's model display,
 * UI prefab, camera prefab, card container and environment to other code through a static instance
 * set in Awake. A list of companion cards comes in through LoadCurrentCompanion or LoadCompanions.
 * A single card is placed at its type's solo spawn point, or the default solo spawn, and plays the
 * lounge animation; several cards are each placed at their type's shared spawn point. Spawn points
 * and animator overrides are both chosen by scanning serialized arrays for the first entry whose
 * companion type the card contains.
 */
using System.Collections.Generic;
using System.Linq;
using Fentera;
using Fentera.Cameras;
using Fentera.EnvironmentalStates;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CustomisationManager : MonoBehaviour
{
  /// <summary>
  /// Maps a companion type to where it stands: SpawnPoint is used when several companions are
  /// loaded together, SoloSpawnPoint when one is loaded alone.
  /// </summary>
  [System.Serializable]
  public class CompanionSpawnLocation
  {
    public CompanionType CompanionType;
    public Transform SpawnPoint;
    public Transform SoloSpawnPoint;
  }

  [System.Serializable]
  public class CompanionAnimator
  {
    public CompanionType CompanionType;
    public RuntimeAnimatorController AnimatorController;
  }

  [SerializeField] private CustomisedModelDisplay m_customModelDisplay;
  [SerializeField] private UICustomisation m_customisationPrefab;
  [SerializeField] private PlayerCamera m_customisationCameraPrefab;
  [SerializeField] private Transform m_cardContainer;
  [SerializeField] private EnvironmentStateManager m_customisationEnvironment;

  [Header("Spawn Points")]
  [SerializeField] private Transform m_SoloCompanionSpawn;
  [SerializeField] private CompanionSpawnLocation[] m_CompanionLocations;
  /// <summary>
  /// Per-type animator overrides; a card with no matching entry leaves the prop's animator
  /// controller untouched by LoadCompanion.
  /// </summary>
  [SerializeField] private CompanionAnimator[] m_companionAnimators;

  private static string Anim_CustomizationLounge = "CustomizationLounge";

  private static CustomisationManager m_instance;

  /// <summary>
  /// Seconds added only on frames where a button was pressed more recently than the challenge idle
  /// time, so idle stretches do not count.
  /// </summary>
  private float m_timer;

  public static CustomisationManager Instance
  {
    get
    {
      return m_instance;
    }
  }

  public CustomisedModelDisplay CustomModelDisplay
  {
    get
    {
      return m_customModelDisplay;
    }
  }

  public UICustomisation UICustomisationPrefab
  {
    get
    {
      return m_customisationPrefab;
    }
  }

  public PlayerCamera CustomisationCameraPrefab
  {
    get
    {
      return m_customisationCameraPrefab;
    }
  }

  public Transform CardContainer
  {
    get
    {
      return m_cardContainer;
    }
  }

  public LightIntensityTween[] CharacterLights
  {
    get
    {
      return CustomModelDisplay.CharacterLights;
    }
  }

  public EnvironmentStateManager CustomisationEnvironment
  {
    get
    {
      return m_customisationEnvironment;
    }
  }

  public float Timer
  {
    get
    {
      return m_timer;
    }
  }

  /// <summary>
  /// Each Awake overwrites the instance, so the most recently awakened manager is the one Instance
  /// returns.
  /// </summary>
  void Awake()
  {
    m_instance = this;
  }

  void OnDestroy()
  {
    // Clears the static reference only if it still points here, so destroying an older manager
    // does not null out a newer one.
    if ( m_instance == this )
    {
      m_instance = null;
    }
  }

  void Update()
  {
    // Without both singletons the timer stays where it is.
    if ( InputManager.Instance && ChallengeManager.Instance )
    {
      if ( InputManager.Instance.TimeSinceAnyButtonDown < ChallengeManager.Instance.IdleTime )
      {
        m_timer += Time.deltaTime;
      }
    }
  }

  public void LoadCurrentCompanion(List<CompanionCard> a_currentCompanion)
  {
    // A lone companion goes to its solo spot and plays the lounge animation. LoadCompanion can
    // return null, so the animation is only played when the card resolves to a controller.
    if ( a_currentCompanion.Count == 1 )
    {
      AnimatedProp currentProp = LoadCompanion(a_currentCompanion[0],
                                      GetSoloSpawnLocation(a_currentCompanion[0]));
      if ( currentProp != null )
      {
        currentProp.PlayAnimation(Anim_CustomizationLounge);
      }
    }
    else
    {
      LoadCompanions(a_currentCompanion);
    }
  }

  // Loads a single companion and spawns it at the given transform
  private AnimatedProp LoadCompanion(CompanionCard a_companionCard, Transform a_transform)
  {
    // Only the spawner's first template is used. Null is returned when there are no templates, the
    // first template's reference is null, or the resolved AI prefab has no Controller, so callers
    // must allow for that.
    if ( a_companionCard.AISpawnerPrefab.Templates.Length > 0 )
    {
      AIRef aiRef = a_companionCard.AISpawnerPrefab.Templates[0].Ref;
      if ( aiRef != null )
      {
        AI ai = aiRef.ResolveAIPrefab();
        Controller aiController = ai.GetComponent<Controller>();
        if ( aiController != null )
        {
          // The prop is added as a new component on the spawn point's own GameObject, so each call
          // adds another AnimatedProp to that object.
          AnimatedProp animatedProp = a_transform.gameObject.AddComponent<AnimatedProp>();
          animatedProp.Setup(aiController.ModelPrefab, aiController.EffectSet);

          // attempt to find and assign a custom animation controller
          RuntimeAnimatorController controller = GetAnimationControllerForCompanion(a_companionCard);
          if ( controller != null )
          {
            animatedProp.Animator.runtimeAnimatorController = controller;
          }
          return animatedProp;
        }
      }
    }
    return null;
  }

  // Loads all the companions but spawns them in the correct location if there
  // is more than one. If there is only one, it goes in its solo slot.
  public void LoadCompanions(List<CompanionCard> a_companionCards)
  {
    if ( a_companionCards.Count == 1 )
    {
      AnimatedProp currentProp = LoadCompanion(a_companionCards[0],
                                      GetSoloSpawnLocation(a_companionCards[0]));
      if ( currentProp != null )
      {
        currentProp.PlayAnimation(Anim_CustomizationLounge);
      }
    }
    else
    {
      foreach ( var companion in a_companionCards )
      {
        // Get the correct spawn location.
        var spawnLoc = m_CompanionLocations.FirstOrDefault(c => companion.ContainsCompanionType(c.CompanionType));
        // Cards matching no location entry are skipped, and the props made here get no lounge
        // animation. Two cards matching the same entry are both placed at that entry's SpawnPoint.
        if ( spawnLoc != null )
        {
          LoadCompanion(companion, spawnLoc.SpawnPoint);
        }
      }
    }
  }

  public Transform GetSoloSpawnLocation(CompanionCard a_companionCard)
  {
    var spawnLoc = m_CompanionLocations.FirstOrDefault(c => a_companionCard.ContainsCompanionType(c.CompanionType));
    // A matching entry returns its SoloSpawnPoint even when that field is unassigned; the default
    // solo spawn is used only when no entry matches.
    if ( spawnLoc != null )
    {
      return spawnLoc.SoloSpawnPoint;
    }

    // No location for this type of companion, so return the default solo location
    return m_SoloCompanionSpawn;
  }

  public RuntimeAnimatorController GetAnimationControllerForCompanion(CompanionCard a_companionCard)
  {
    // Array order decides when a card contains several types: a card holding types A and B, with
    // entries ordered B then A, gets B's controller.
    var companionAnim = m_companionAnimators.FirstOrDefault(c => a_companionCard.ContainsCompanionType(c.CompanionType));
    if ( companionAnim != null )
    {
      return companionAnim.AnimatorController;
    }

    return null;
  }
}
