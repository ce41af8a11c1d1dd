/*
 * Listens to the UISelectable on the same object and turns its hover, select and cancel events
 * into named effects played through UIManager. Awake caches the selectable, and OnEnable and
 * OnDisable add and remove the three handlers as a pair. Every handler ends in Trigger, which also
 * skips the call when no UIManager exists.
 */
using UnityEngine;

/// <summary>
/// Plays UI effects when the selectable beside it is hovered, selected or cancelled. An empty
/// effect name plays nothing.
/// </summary>
[RequireComponent(typeof(UISelectable))]
public class SelectionEffectTrigger : MonoBehaviour
{
    [SerializeField]
    private string m_hoverEffect;

    [SerializeField]
    private string m_selectEffect;

    [SerializeField]
    private string m_cancelEffect;

    private UISelectable m_selectable;

    /// <summary>
    /// Lets other code swap the select effect at runtime; the next select plays the new name.
    /// </summary>
    public string SelectEffect
    {
        get { return m_selectEffect; }
        set { m_selectEffect = value; }
    }

    private void Awake()
    {
        m_selectable = GetComponent<UISelectable>();
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps exactly one set of handlers per
    /// enable, so toggling the object off and on does not play each effect twice.
    /// </summary>
    private void OnEnable()
    {
        if (m_selectable != null)
        {
            m_selectable.OnHoverEvent += OnHover;
            m_selectable.OnSelectEvent += OnSelect;
            m_selectable.OnCancelEvent += OnCancel;
        }
    }

    private void OnDisable()
    {
        if (m_selectable != null)
        {
            m_selectable.OnHoverEvent -= OnHover;
            m_selectable.OnSelectEvent -= OnSelect;
            m_selectable.OnCancelEvent -= OnCancel;
        }
    }

    private void OnHover(UISelectable a_selectable, bool a_hovered)
    {
        // Only the entering edge plays; the call with a_hovered false, when the pointer leaves,
        // does nothing.
        if (a_hovered)
        {
            Trigger(m_hoverEffect);
        }
    }

    private void OnSelect(UISelectable a_selectable)
    {
        Trigger(m_selectEffect);
    }

    private void OnCancel(UISelectable a_selectable)
    {
        Trigger(m_cancelEffect);
    }

    private static void Trigger(string a_effect)
    {
        if (!string.IsNullOrEmpty(a_effect) && UIManager.Instance != null)
        {
            UIManager.Instance.TriggerEffect(a_effect);
        }
    }
}
