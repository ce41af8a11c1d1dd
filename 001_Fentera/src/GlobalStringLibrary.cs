using UnityEngine;

/// <summary>
/// The library of the game-wide texts that GlobalStrings names.
/// </summary>
public class GlobalStringLibrary : StringLibrary
{
    private static GlobalStringLibrary m_instance;

    public static GlobalStringLibrary Instance { get { return m_instance; } }

    public override void Awake()
    {
        m_instance = this;
        base.Awake();
    }

    protected override void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
        base.OnDestroy();
    }
}
