using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Leads into hero customisation: the card camera flies to Target, a customisation scene is loaded,
/// the customisation screen is set up with Settings and started, and the game moves on to
/// GameState_Customisation. Origin, Target and Settings are set by whoever starts customisation.
/// </summary>
public class GameState_Customisation_In : GameState
{
    /// <summary>
    /// Where customisation was started from.
    /// </summary>
    public enum CustomisationOrigin
    {
        ChallengeMap,
    }

    public static CustomisationOrigin Origin { get; set; }

    /// <summary>
    /// The place on the table the camera flies to before the scene changes; null skips the flight.
    /// </summary>
    public static Transform Target { get; set; }

    /// <summary>
    /// Which options the screen offers.
    /// </summary>
    public static UICustomisation.CustomisationSettings Settings { get; set; }

    [SerializeField]
    private float m_cameraFlightTime = 1.0f;

    protected override void OnEnter()
    {
        Debug.Log("GameState_Customisation_In.OnEnter");
        StartCoroutine(Startup());
    }

    protected override void OnExit()
    {
        Debug.Log("GameState_Customisation_In.OnExit");
    }

    private IEnumerator Startup()
    {
        CardCamera cardCamera = CardCamera.Instance;
        if (Target != null && cardCamera != null && cardCamera.EnterCustomisationMapCamera != null)
        {
            cardCamera.Add(cardCamera.EnterCustomisationMapCamera);
            cardCamera.EnterCustomisationMapCamera.Interpolator.Play(Target);
            yield return new WaitForSeconds(m_cameraFlightTime);
        }

        CustomisationHelper helper = CustomisationHelper.Instance;

        Scene scene = ChooseScene(helper);
        helper.CurrentCustomisationScene = scene;
        if (scene != null && !string.IsNullOrEmpty(scene.SceneReference))
        {
            UnityEngine.SceneManagement.Scene loaded = SceneManager.GetSceneByName(scene.SceneName);
            if (!loaded.IsValid() || !loaded.isLoaded)
            {
                AssetBundleLoadOperation load = AssetBundleManager.Instance.LoadLevelAsync(scene.SceneReference, true, true);
                while (load != null && load.MoveNext())
                {
                    yield return load.Current;
                }
            }
        }

        // The scene brings the customisation manager; without it there is nothing to show.
        if (CustomisationManager.Instance == null)
        {
            Debug.LogError("GameState_Customisation_In: waiting for a customisation manager, scene " + (scene != null ? scene.SceneName : "none"));
        }
        while (CustomisationManager.Instance == null)
        {
            yield return null;
        }

        helper.SetupSceneCustomisation(Settings);
        helper.StartSceneCustomisation();

        Game.Instance.SetActiveGameState<GameState_Customisation>();
    }

    /// <summary>
    /// The debug menu's scene (1 for the first) wins; otherwise a random one.
    /// </summary>
    private static Scene ChooseScene(CustomisationHelper a_helper)
    {
        Scene[] scenes = a_helper.CustomisationScenes;
        if (scenes == null || scenes.Length == 0)
        {
            return null;
        }

        int debugScene = DebugMenu_Customisation.Scene;
        if (debugScene > 0 && debugScene <= scenes.Length)
        {
            return scenes[debugScene - 1];
        }
        return a_helper.RandomCustomisationScene;
    }
}
