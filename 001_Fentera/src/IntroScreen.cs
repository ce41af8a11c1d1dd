/*
 * Exposes the intro screen's inspector-assigned PanelAlphaTween to other code.
 */
using UnityEngine;

public class IntroScreen : MonoBehaviour
{
    [SerializeField]
    private PanelAlphaTween m_panelAlphaTween = null;

    public PanelAlphaTween PanelAlphaTween { get { return m_panelAlphaTween; } }
}
