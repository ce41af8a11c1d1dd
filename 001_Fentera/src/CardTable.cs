using UnityEngine;

/// <summary>
/// The table the cards are played on. Its prop plays the table's effects, e.g. when the map is
/// dealt, shuffled or cleared.
/// </summary>
public class CardTable : MonoBehaviour, IGlobalSingleton
{
    private static CardTable m_instance;

    [SerializeField]
    private AnimatedProp m_prop = null;

    public static CardTable Instance
    {
        get { return m_instance; }
    }

    bool IGlobalSingleton.HasInstance
    {
        get { return m_instance != null; }
    }

    public AnimatedProp Prop
    {
        get { return m_prop; }
    }

    private void Awake()
    {
        m_instance = this;
    }

    private void OnDestroy()
    {
        m_instance = null;
    }
}
