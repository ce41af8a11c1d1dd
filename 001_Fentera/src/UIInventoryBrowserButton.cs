/*
 * Shows or hides an inventory browser button. Show enables its collider and auto-shows its
 * transition. Hide disables the collider and auto-hides, so a hidden button can't be clicked. The
 * components are fetched in Awake, so Show and Hide need Awake to have run.
 */
using UnityEngine;

[RequireComponent(typeof(UISelectable))]
[RequireComponent(typeof(Transition))]
[RequireComponent(typeof(Collider))]
public class UIInventoryBrowserButton : MonoBehaviour
{
    [SerializeField]
    private UILabel m_label = null;

    private UISelectable m_selectable = null;
    private Transition m_transition = null;
    private Collider m_collider = null;

    public UISelectable Selectable { get { return m_selectable; } }
    /// <summary>
    /// Write-only: it sets the label text to the number.
    /// </summary>
    public int Counter { set { m_label.text = value.ToString(); } }

    private void Awake()
    {
        m_selectable = GetComponent<UISelectable>();
        m_transition = GetComponent<Transition>();
        m_collider = GetComponent<Collider>();
    }

    public void Show()
    {
        m_collider.enabled = true;
        m_transition.SetAutoShow();
    }

    public void Hide()
    {
        m_collider.enabled = false;
        m_transition.SetAutoHide(false);
    }
}
