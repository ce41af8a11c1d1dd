/*
 * Collects the mods found on disk and exposes them through a static instance that Awake sets and
 * OnDestroy clears. LoadMods is a coroutine that waits while WaitingForModsToInstall is set and
 * then scans each subfolder of the "mod/" directory under the bundle manager's base URL. For each
 * folder it loads that folder's mod bundle and adds the Mod component from the bundle's prefab. A
 * folder is skipped when its load cannot start, its prefab is missing or the prefab has no Mod.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ModManager : MonoBehaviour, IGlobalSingleton
{
    private static ModManager m_instance;
    private static bool m_waitingForModsToInstall = false;
    private List<Mod> m_mods = new List<Mod>();

    public static ModManager Instance { get { return m_instance; } }

    public static bool WaitingForModsToInstall { get { return m_waitingForModsToInstall; } set { m_waitingForModsToInstall = value; } }

    public List<Mod> Mods { get { return m_mods; } }

    void Awake()
    {
        m_instance = this;
    }

    void OnDestroy()
    {
        m_instance = null;
    }

    /// <summary>
    /// Linear search by exact, case-sensitive name; returns null when no mod matches.
    /// </summary>
    public Mod GetMod(string a_modName)
    {
        foreach (var mod in m_mods)
        {
            if (mod.ModName == a_modName)
            {
                return mod;
            }
        }

        return null;
    }

    public IEnumerator LoadMods()
    {
        var assetBundleManager = AssetBundleManager.Instance;

        while (m_waitingForModsToInstall)
            yield return null;

        string baseModDirectory = assetBundleManager.BaseDownloadingURL + "mod/";
        if (Directory.Exists(baseModDirectory))
        {
            string[] modDirectories = Directory.GetDirectories(baseModDirectory);

            foreach (var modDirectory in modDirectories)
            {
                // Folder name after the base path, e.g. a folder "…/mod/Castle" gives "Castle",
                // which MakeAssetBundleName turns into "mod/castle/mod".
                string modName = modDirectory.Substring(baseModDirectory.Length);
                string modBundle = Mod.MakeAssetBundleName(modName, "mod");
                var load = assetBundleManager.LoadAssetAsync<GameObject>(modBundle, Mod.ModAssetPath);
                if (load == null)
                    continue;

                while (load.MoveNext())
                    yield return load.Current;

                GameObject modGameObject = load.GetAsset<GameObject>();
                if (modGameObject == null)
                    continue;

                Mod mod = modGameObject.GetComponent<Mod>();
                if (mod == null)
                    continue;

                // The list is never cleared, so each call to LoadMods appends what it finds.
                m_mods.Add(mod);
            }
        }
    }

    public bool HasInstance
    {
        get { return m_instance != null; }
    }
}
