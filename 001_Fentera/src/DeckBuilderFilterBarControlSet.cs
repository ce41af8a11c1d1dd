/*
 * Exposes the filter bar's left and right nav buttons, and lists both as its controls so callers
 * can show or refresh them together.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeckBuilderFilterBarControlSet : NavBarControlSet
{
    [SerializeField] private NavBarButton m_leftButton;
    [SerializeField] private NavBarButton m_rightButton;

    public NavBarButton LeftButton => m_leftButton;
    public NavBarButton RightButton => m_rightButton;

    /// <summary>
    /// Yields the left button, then the right one.
    /// </summary>
    public override IEnumerable<NavBarControl> AllControls
    {
        get
        {
            yield return m_leftButton;
            yield return m_rightButton;
        }
    }
}
