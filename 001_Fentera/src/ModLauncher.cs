/*
 * Boots the game from asset bundles. Start runs as a coroutine that creates a persistent
 * AssetBundleManager, waits until it reports initialized, and then loads and activates the start
 * scene. It then requests the shared UI atlas and loads the UI scene. Each scene load is stepped
 * by hand, yielding its Current value so the coroutine waits on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ModLauncher : MonoBehaviour
{
    IEnumerator Start()
    {
        var abManagerGO = new GameObject("AssetBundleManager");
        // Keeps the manager alive across the scene loads that follow.
        DontDestroyOnLoad(abManagerGO);
        var assetManager = abManagerGO.AddComponent<AssetBundleManager>();
        while (!assetManager.IsInitialized())
            yield return null;

        var startSceneLoad = AssetBundleManager.Instance.LoadLevelAsync("scene/start_scene", "Assets/Scenes/Start/start_scene.unity", true, false) as AssetBundleLoadLevelOperation;
        startSceneLoad.AllowSceneActivation = true;

        while (startSceneLoad.MoveNext())
            yield return startSceneLoad.Current;

        AssetBundleManager.Instance.LoadAsset<UIAtlas>("shared_uiatlas", "Assets/Sprite Atlases/UIAtlas.prefab");

        var uiSceneLoad = AssetBundleManager.Instance.LoadLevelAsync("scene/ui", "Assets/Scenes/UI.unity", true, false) as AssetBundleLoadLevelOperation;
        uiSceneLoad.AllowSceneActivation = true;

        while (uiSceneLoad.MoveNext())
            yield return uiSceneLoad.Current;
    }
}
