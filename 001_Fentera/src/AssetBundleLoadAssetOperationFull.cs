using System;
using UnityEngine;

/// <summary>
/// Waits for the bundle (and its dependencies) to be loaded, then starts a single async LoadAsset
/// of m_AssetName as m_Type.
/// </summary>
public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
{
    protected string m_AssetBundleName;
    protected string m_AssetName;
    protected string m_DownloadingError;
    protected Type m_Type;
    protected AssetBundleRequest m_Request = null;

    public AssetBundleLoadAssetOperationFull(string bundleName, string assetName, Type type)
    {
        m_AssetBundleName = bundleName;
        m_AssetName = assetName;
        m_Type = type;
    }

    /// <summary>
    /// Null until the request has finished, and when the asset is missing or is not a T. A
    /// component type is taken from a loaded prefab.
    /// </summary>
    public override T GetAsset<T>()
    {
        if (m_Request == null || !m_Request.isDone)
            return null;

        T asset = m_Request.asset as T;
        if (asset == null)
        {
            GameObject prefab = m_Request.asset as GameObject;
            if (prefab != null && typeof(Component).IsAssignableFrom(typeof(T)))
                asset = prefab.GetComponent(typeof(T)) as T;
        }

        return asset;
    }

    public override bool Update()
    {
        if (m_Request != null)
            return false;

        LoadedAssetBundle bundle = AssetBundleManager.Instance.GetLoadedAssetBundle(m_AssetBundleName, out m_DownloadingError);
        if (bundle != null)
        {
            m_Request = bundle.m_AssetBundle.LoadAssetAsync(m_AssetName, m_Type);
            return false;
        }

        // A failed bundle needs no more updates; IsDone reports the error.
        return m_DownloadingError == null;
    }

    public override bool IsDone()
    {
        // Return if meeting downloading error.
        // m_DownloadingError might come from the dependency downloading.
        if (m_Request == null && m_DownloadingError != null)
        {
            Debug.LogError(m_DownloadingError);
            return true;
        }

        return m_Request != null && m_Request.isDone;
    }
}
