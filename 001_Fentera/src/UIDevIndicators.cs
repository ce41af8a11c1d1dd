/*
 * Creates and removes the UI objects for indicators, reached through a static Instance set in
 * Awake. Add builds an element from the prefab, plus a second one when the indicator has an icon,
 * and tracks the indicator. Remove untracks the indicator and destroys both elements.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIDevIndicators : MonoBehaviour
{
    [SerializeField]
    UIIndicator m_indicatorPrefab;

    [SerializeField]
    UIRoot m_root;

    [SerializeField]
    UICamera m_uiCamera;

    public static UIDevIndicators Instance;

    List<Indicator> m_indicators = new List<Indicator>();

    public UIRoot UIRoot { get { return m_root; } }

    public UICamera UICamera { get { return m_uiCamera; } }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public void Add(Indicator a_indicator)
    {
        // UI element

        a_indicator.UIElement = ObjectUtils.Instantiate<UIIndicator>(m_indicatorPrefab, transform);

        // Icon UI element

        if (a_indicator.HasIcon)
        {
            a_indicator.UIIconElement = ObjectUtils.Instantiate<UIIndicator>(m_indicatorPrefab, transform);
        }

        // Link to indicator

        m_indicators.Add(a_indicator);
    }

    /// <summary>
    /// Each element is destroyed only if present and both references are nulled afterwards, so a
    /// second Remove finds nothing to destroy.
    /// </summary>
    public void Remove(Indicator a_indicator)
    {
        m_indicators.Remove(a_indicator);

        if (a_indicator.UIElement)
        {
            Destroy(a_indicator.UIElement.gameObject);
        }

        if (a_indicator.UIIconElement)
        {
            Destroy(a_indicator.UIIconElement.gameObject);
        }

        a_indicator.UIElement = null;
        a_indicator.UIIconElement = null;
    }
}
