/*
 * One labelled control on a ControlDiagram: it names the primary and secondary controller inputs
 * it stands for, shows the bound action's text when refreshed, and hides by deactivating its whole
 * GameObject.
 */
using UnityEngine;
using InControl;

public class ControlDiagramElement : MonoBehaviour
{
    [System.Serializable]
    public enum ElementMode
    {
        Controller,
        KeyboardMouse
    }

    [SerializeField]
    private ElementMode m_mode;

    [SerializeField]
    private InputControlType m_control;

    [SerializeField]
    private InputControlType[] m_secondaryControls;

    [SerializeField]
    private UILabel m_buttonLabel;

    [SerializeField]
    private UIWidget[] m_extraAlphaSprites;

    private PlayerAction m_currentAction;

    public ElementMode Mode
    {
        get
        {
            return m_mode;
        }
    }

    public InputControlType ControlType
    {
        get
        {
            return m_control;
        }
    }

    public InputControlType[] SecondaryControls
    {
        get
        {
            return m_secondaryControls;
        }
    }

    /// <summary>
    /// Empty when no action is assigned. Concatenating an empty string also turns a null action
    /// name into an empty string.
    /// </summary>
    public string CurrentActionName
    {
        get
        {
            if (m_currentAction == null)
            {
                return string.Empty;
            }
            else
            {
                return m_currentAction.Name + string.Empty;
            }
        }
    }

    public virtual void Clear()
    {
        this.gameObject.SetActive(false);
    }

    public virtual void Display()
    {
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Also activates the element, so a refreshed element is visible even after an earlier Clear.
    /// </summary>
    public virtual void Refresh(PlayerAction a_action)
    {
        m_currentAction = a_action;

        UIUtils.SetLabelText(m_buttonLabel, a_action.StringLink);

        this.gameObject.SetActive(true);
    }

    public void SetAlpha(float a_alpha)
    {
        // The child search skips inactive widgets, so the extra list lets chosen widgets take the
        // same alpha whether inactive or outside this object.
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>();

        foreach (var widget in widgets)
        {
            widget.alpha = a_alpha;
        }

        for (int i = 0; i < m_extraAlphaSprites.Length; ++i)
        {
            m_extraAlphaSprites[i].alpha = a_alpha;
        }
    }
}
