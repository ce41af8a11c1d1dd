/*
 * Publishes the most recently awakened instance through a static accessor, which is cleared when
 * any instance is destroyed. Shows and hides by toggling its GameObject's active state.
 */
using UnityEngine;

public class UIModels : MonoBehaviour
{
    static UIModels m_instance = null;

    public static UIModels Instance
    {
        get
        {
            return m_instance;
        }
    }

    void Awake()
    {
        m_instance = this;
    }

    void OnDestroy()
    {
        m_instance = null;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
