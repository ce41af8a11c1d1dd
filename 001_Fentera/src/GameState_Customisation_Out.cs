using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Leaves hero customisation: the cards are dealt away, the player is rebuilt from the saved look,
/// the scene is unloaded, the table comes back and OnComplete is raised; its handlers decide where
/// the game goes next.
/// </summary>
public class GameState_Customisation_Out : GameState
{
    public delegate void OnCompleteDelegate();

    public static OnCompleteDelegate OnComplete { get; set; }

    [SerializeField]
    private float m_dealOutTime = 1.0f;

    protected override void OnEnter()
    {
        Debug.Log("GameState_Customisation_Out.OnEnter");
        StartCoroutine(Startup());
    }

    protected override void OnExit()
    {
        Debug.Log("GameState_Customisation_Out.OnExit");
    }

    private IEnumerator Startup()
    {
        CustomisationHelper helper = CustomisationHelper.Instance;

        helper.TransitionSceneOut();
        yield return new WaitForSeconds(m_dealOutTime);

        // The look was saved into the profile when the screen completed; the player's cached sets
        // follow it before anything shows the hero again.
        yield return StartCoroutine(Player.Instance.Customisation.WaitForCache());

        Scene scene = helper.CurrentCustomisationScene;
        helper.CleanCustomisation();

        if (scene != null && !string.IsNullOrEmpty(scene.SceneName))
        {
            UnityEngine.SceneManagement.Scene loaded = SceneManager.GetSceneByName(scene.SceneName);
            if (loaded.IsValid() && loaded.isLoaded)
            {
                AsyncOperation unload = SceneManager.UnloadSceneAsync(loaded);
                while (unload != null && !unload.isDone)
                {
                    yield return null;
                }
            }
        }

        UI3D.Instance.UICamera.enabled = true;

        CardCamera cardCamera = CardCamera.Instance;
        if (cardCamera != null && cardCamera.EnterCustomisationMapCamera != null)
        {
            cardCamera.Remove(cardCamera.EnterCustomisationMapCamera, 0f);
        }

        if (OnComplete != null)
        {
            OnComplete();
        }
    }
}
