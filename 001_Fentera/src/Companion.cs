using UnityEngine;

/// <summary>
/// Marks an object as one of the player's companions. Voice conditions and encounter voice clips
/// tell companions apart by it.
/// </summary>
public class Companion : MonoBehaviour
{
    [SerializeField]
    private CompanionType m_companionType;

    public CompanionType CompanionType
    {
        get { return m_companionType; }
    }
}
