using System.IO;
using UnityEngine;

/// <summary>
/// A level scene as an asset: SceneReference names the scene inside its asset bundle
/// ("bundle/path/Name.unity"), which is what the asset bundle manager loads.
/// </summary>
public class Scene : ScriptableObject, IAsset
{
    [SerializeField, HideInInspector]
    private string m_id;

    [SerializeField, HideInInspector]
    private string m_assetGuid;

    [SerializeField]
    private string m_sceneReference;

    public string SceneReference
    {
        get { return m_sceneReference; }
    }

    /// <summary>
    /// The name the scene has once loaded: the file name of the reference without its extension.
    /// </summary>
    public string SceneName
    {
        get
        {
            if (string.IsNullOrEmpty(m_sceneReference))
            {
                return string.Empty;
            }

            string assetBundleName;
            string assetName;
            AssetBundleManager.RefToBundleAndAsset(m_sceneReference, out assetBundleName, out assetName);
            return Path.GetFileNameWithoutExtension(string.IsNullOrEmpty(assetName) ? m_sceneReference : assetName);
        }
    }

    public string AssetId
    {
        get { return m_id; }
    }

    public string AssetGuid
    {
        get { return m_assetGuid; }
    }
}
