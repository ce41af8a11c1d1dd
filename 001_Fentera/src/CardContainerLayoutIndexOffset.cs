using UnityEngine;

/// <summary>
/// Shifts every card of a layout by a number of card slots, e.g. to centre a row on its middle
/// card. The layout adds Offset card spacings to each position.
/// </summary>
public class CardContainerLayoutIndexOffset : MonoBehaviour
{
    [SerializeField]
    private float m_offset;

    public float Offset
    {
        get { return m_offset; }
    }

    public void SetOffset(float a_offset)
    {
        m_offset = a_offset;
    }
}
