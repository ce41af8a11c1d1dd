/*
 * Defines load operations that a coroutine can yield on. The base type is an IEnumerator whose
 * MoveNext returns true until IsDone, with Current always null and Reset doing nothing. Update is
 * a separate step that callers drive; the full operations return true from it while they still
 * wait for their bundle. Simulation operations are done at once and only hand back an object given
 * up front. The all-assets operation asks AssetBundleManager for its bundle until it is loaded or
 * an error appears, then starts an async LoadAllAssets request, and the manifest operation stores
 * its loaded manifest on the manager.
 */
using System;
using UnityEngine;
using System.Collections;

public abstract class AssetBundleLoadOperation : IEnumerator
{
	public abstract bool Update();

	public abstract bool IsDone();

	public object Current
	{
		get
		{
			return null;
		}
	}

	public bool MoveNext()
	{
		return !IsDone();
	}

	public void Reset()
	{
	}
}

public class AssetBundleLoadLevelSimulationOperation : AssetBundleLoadOperation
{
	public AssetBundleLoadLevelSimulationOperation()
	{}

	public override bool Update()
	{
		return false;
	}

	public override bool IsDone()
	{
		return true;
	}
}

public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
{
	public abstract T GetAsset<T>() where T : UnityEngine.Object;
}

public class AssetBundleLoadAssetOperationSimulation : AssetBundleLoadAssetOperation
{
	UnityEngine.Object m_SimulatedObject;

	public AssetBundleLoadAssetOperationSimulation(UnityEngine.Object simulatedObject)
	{
		m_SimulatedObject = simulatedObject;
	}

	public override T GetAsset<T>()
	{
		return m_SimulatedObject as T;
	}

	public override bool Update()
	{
		return false;
	}

	public override bool IsDone()
	{
		return true;
	}
}

public abstract class AssetBundleLoadAllAssetsOperation : AssetBundleLoadOperation
{
    public abstract T[] GetAllAssets<T>() where T : UnityEngine.Object;
}

public class AssetBundleLoadAllAssetsOperationFull : AssetBundleLoadAllAssetsOperation
{
    protected string m_AssetBundleName;
    protected string m_DownloadingError;
    protected Type m_Type;
    protected AssetBundleRequest m_Request = null;

    public AssetBundleLoadAllAssetsOperationFull(string bundleName, Type type)
    {
        m_AssetBundleName = bundleName;
        m_Type = type;
    }

    public override T[] GetAllAssets<T>()
    {
        // Before the request exists this returns null; afterwards assets not of type T are
        // filtered out, so the array can be shorter than the bundle's contents.
        if (m_Request != null && m_Request.allAssets != null)
            return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OfType<T>(m_Request.allAssets));

        return null;
    }

    public override bool Update()
    {
        if (m_Request != null)
            return false;

        // The out parameter records a download error, which IsDone reports while no request
        // exists.
        LoadedAssetBundle bundle = AssetBundleManager.Instance.GetLoadedAssetBundle(m_AssetBundleName, out m_DownloadingError);
        if (bundle != null)
        {
            m_Request = bundle.m_AssetBundle.LoadAllAssetsAsync(m_Type);
            return false;
        }

        return true;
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

public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull
{
	public AssetBundleLoadManifestOperation(string bundleName, string assetName, Type type)
		: base (bundleName, assetName, type)
	{
    }

	public override bool Update()
	{
		base.Update();

		// Returns false only once the manifest has been stored; true means Update must be called
		// again.
		if (m_Request != null && m_Request.isDone)
		{
			AssetBundleManager.Instance.AssetBundleManifestObject = GetAsset<AssetBundleManifest>();
			return false;
		}
		else
			return true;
	}
}
