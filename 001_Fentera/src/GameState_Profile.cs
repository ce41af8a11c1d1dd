/*
 * Prepares a profile and the card table before the start state. Startup has the player choose a
 * save slot when no profile is set, and runs the mod configuration menu and loads mod assets for
 * slots that use mods. It shows an update dialogue if the profile needs one and makes sure the
 * card table scene is loaded. It then unloads the start scene, preloads campfire art and card
 * templates, and switches to GameState_Start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameState_Profile : GameState
{
    [SerializeField]
    private Dialogue m_profileUpdateDialoguePrefab;

    [SerializeField]
    private CustomisationHelper m_customisationHelper;

    protected override void OnEnter()
    {
        StartCoroutine(Startup());
    }

    protected override void OnExit()
    {
    }

    private IEnumerator Startup()
    {
        var profileManager = ProfileManager.Instance;
        var numUsedSlots = ProfileUtils.GetUsedSlotCount(profileManager.ProfileCollection);
        Debug.LogFormat("{0} filled slots", numUsedSlots);

        // If we're in save slot select, pick one.
        if (ProfileManager.Instance.Profile == null)
        {
            // Reached only without a profile; the chosen slot is then applied as the player
            // profile.
            UISaveSlotSelector.Instance.Init();

            yield return StartCoroutine(UISaveSlotSelector.Instance.ChooseSlot(true));
            profileManager.SetPlayerProfile(profileManager.SaveSlot);
        }

        if (profileManager.SaveSlotData.UsesMods)
        {
            var achievementManager = AchievementManager.Instance;
            if (achievementManager != null)
            {
                // Achievements are turned off for any slot that uses mods, when an achievement
                // manager exists.
                achievementManager.DisableAchievements();
            }

            var menuManager = MenuManager.Instance;
            var modConfigMenu = menuManager.ModConfigMenu;

            while (menuManager.Push(modConfigMenu) == false)
            {
                yield return null;
            }

            // Waits until the mod config menu has left the menu stack, then loads mod assets.
            while (menuManager.StackContains(modConfigMenu) == true)
            {
                yield return null;
            }
            
            yield return StartCoroutine(AssetManager.Instance.LoadModAssets());
        }

        if (  SceneManager.GetSceneByName( CardTableLoader.Instance.CardTableScene.SceneName ).isLoaded == false )
        {
            // The returned operation is neither kept nor awaited here. The block below checks the
            // scene again and, if it is still not valid and loaded, runs a load to completion.
            AssetBundleManager.Instance.LoadLevelAsync( CardTableLoader.Instance.CardTableScene.SceneReference, true, false );
        }

        if (profileManager.CheckForUpdate())
        {
            Dialogue dialogue = Dialogue.Show(m_profileUpdateDialoguePrefab);

            // Polls once per frame until the update dialogue closes.
            while (Dialogue.IsOpen(dialogue))
            {
                yield return null;
            }
        }

        yield return null;
        Debug.Log("Loading from slot " + profileManager.SaveSlot);
        yield return null;

        {
            var cardScene = SceneManager.GetSceneByName(CardTableLoader.Instance.CardTableScene.SceneName );

            if ( cardScene.IsValid() == false || cardScene.isLoaded == false )
            {
                // The cast exposes AllowSceneActivation so this load activates its scene. It is
                // then stepped by hand, forwarding each yielded value.
                var cardTableLoad = AssetBundleManager.Instance.LoadLevelAsync(CardTableLoader.Instance.CardTableScene.SceneReference, true, true);
                ((AssetBundleLoadLevelOperation)cardTableLoad).AllowSceneActivation = true;

                while (cardTableLoad.MoveNext())
                {
                    yield return cardTableLoad.Current;
                }
            }

            yield return null; // unloading currently open scene crashes unity - 2020.2.3f

            // The start scene is unloaded by name only once the card table scene is present, and
            // polled until done.
            var unloadStart = SceneManager.UnloadSceneAsync( "start_scene" );
            
            while( unloadStart.isDone == false )
            {
                yield return null;
            }
        }

        yield return null; // wait for unload
        yield return StartCoroutine(CardManager.Instance.PreloadCampfireArt());
        // Campfire art finishes preloading before card templates start.
        yield return StartCoroutine(CardManager.Instance.Templates.PreloadCardTemplates());
            
        Game.Instance.SetActiveGameState<GameState_Start>();
    }
}
