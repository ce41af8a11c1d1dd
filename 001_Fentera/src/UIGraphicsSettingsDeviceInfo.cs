/*
 * On Start, fills this object's UILabel from m_text, passing the graphics device name to
 * UIUtils.SetLabelText.
 */
using UnityEngine;

public class UIGraphicsSettingsDeviceInfo : MonoBehaviour
{
    [SerializeField]
    StringLink m_text;

    void Start()
    {
        UILabel label = GetComponent<UILabel>();
        UIUtils.SetLabelText(label, m_text, SystemInfo.graphicsDeviceName);
    }
}
