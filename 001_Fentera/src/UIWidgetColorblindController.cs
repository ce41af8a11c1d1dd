/*
 * On enable, sets a UIWidget on the same object to the mapping's current colorblind color; without
 * a widget it does nothing.
 */
using UnityEngine;
using Colorblind;

public class UIWidgetColorblindController : MonoBehaviour
{
    [SerializeField] private ColorblindMapping m_colorMapping = null;

    void OnEnable()
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.color = m_colorMapping.GetCurrentColor();
        }
    }
}
