using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on a renderer of the hero's hair and tints it with one of its colours. The debug menu's
/// hair colour, when set above zero, wins over the chosen one.
/// </summary>
public class PlayerHairColour : MonoBehaviour
{
    private static readonly string k_colourProperty = "_Color";

    private static List<PlayerHairColour> s_instances = new List<PlayerHairColour>();

    [SerializeField]
    private Renderer m_renderer;

    /// <summary>
    /// One colour per hair colour index.
    /// </summary>
    [SerializeField]
    private Color[] m_colours = new Color[0];

    private int m_colourIndex = -1;

    /// <summary>
    /// Applies every live hair again, so a change of the debug hair colour shows at once.
    /// </summary>
    public static void TriggerUpdate()
    {
        for (int i = 0; i < s_instances.Count; i++)
        {
            s_instances[i].Refresh();
        }
    }

    /// <summary>
    /// Indices wrap round the colours, so 5 with 4 colours gives colour 1. A negative index leaves
    /// the hair as it is.
    /// </summary>
    public void Apply(int a_colourIndex)
    {
        m_colourIndex = a_colourIndex;
        Refresh();
    }

    private void OnEnable()
    {
        s_instances.Add(this);
    }

    private void OnDisable()
    {
        s_instances.Remove(this);
    }

    private void Refresh()
    {
        int index = m_colourIndex;
        // The debug value counts from 1, with 0 meaning the chosen colour.
        if (DebugMenu_Customisation.PlayerHairCol > 0)
        {
            index = DebugMenu_Customisation.PlayerHairCol - 1;
        }

        if (index < 0 || m_colours.Length == 0)
        {
            return;
        }

        Renderer target = m_renderer != null ? m_renderer : GetComponent<Renderer>();
        if (target != null)
        {
            target.material.SetColor(k_colourProperty, m_colours[index % m_colours.Length]);
        }
    }
}
