using UnityEngine;

/// <summary>
/// Holds the stamp the build process writes into the resources: the build's version and source
/// revision, shown on screen and attached to saves, mods and bug reports.
/// </summary>
public class BuildStampManager : MonoBehaviour, IGlobalSingleton
{
    private const string k_stampResourcePath = "BuildStamp";

    private static BuildStampManager m_instance;

    private BuildStamp m_stamp;

    public static BuildStampManager Instance
    {
        get { return m_instance; }
    }

    bool IGlobalSingleton.HasInstance
    {
        get { return m_instance != null; }
    }

    /// <summary>
    /// Null when the build carries no stamp.
    /// </summary>
    public BuildStamp Stamp
    {
        get { return m_stamp; }
    }

    private void Awake()
    {
        m_instance = this;

        m_stamp = Resources.Load<BuildStamp>(k_stampResourcePath);
        if (m_stamp == null)
        {
            Debug.LogWarning("No build stamp found at Resources/" + k_stampResourcePath, this);
        }
    }

    private void OnDestroy()
    {
        m_instance = null;
    }
}
