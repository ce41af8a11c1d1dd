using UnityEngine;

/// <summary>
/// One hair style of one gender: the pieces attached to the head, whether the pieces take the
/// hair colour, and the mask that hides the head's own hair under them.
/// </summary>
public class PlayerStyleSet : MonoBehaviour
{
    public Model.PrefabAttach[] m_playerStyles = new Model.PrefabAttach[0];

    /// <summary>
    /// True when the style can be shown in every hair colour.
    /// </summary>
    public bool m_hasColour;

    /// <summary>
    /// Where the head's hair is hidden by the style; null hides nothing.
    /// </summary>
    public Texture m_hairBlendMask;
}
