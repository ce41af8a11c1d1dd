using UnityEngine;

/// <summary>
/// The asset the build process writes into the resources: the version shown to players and the
/// source revision the build was made from.
/// </summary>
public class BuildStamp : ScriptableObject
{
    [SerializeField]
    private int m_svnRevision = -1;

    [SerializeField]
    private string m_buildVersion = string.Empty;

    public int SvnRevision
    {
        get { return m_svnRevision; }
    }

    public string BuildVersion
    {
        get { return m_buildVersion; }
    }
}
