using UnityEngine;

/// <summary>
/// One combatant's health on the HUD. The front fill follows the health at once; the damage fill
/// behind it holds for a moment after a drop, then drains down to it. A bar without a combatant
/// hides.
/// </summary>
public class HealthBar : MonoBehaviour
{
    #region Inspector Variables

    [SerializeField]
    protected UISprite m_healthFill;
    [SerializeField]
    protected UISprite m_healthFillDamage;
    [SerializeField]
    protected UILabel m_label;
    [SerializeField]
    private float m_speed = 1.0f;
    [SerializeField]
    private float m_damageHoldTime = 0.5f;

    #endregion

    #region Member Variables

    private Destroyable m_destroyable;
    private bool m_visible = true;
    private float m_delayedHealthValue;
    private float m_lastHealthValue = -1.0f;
    private float m_holdEndTime;

    #endregion

    #region Properties

    protected Destroyable Destroyable
    {
        get { return m_destroyable; }
    }

    #endregion

    #region Unity Functions

    protected virtual void Update()
    {
        if (m_destroyable == null)
        {
            return;
        }

        float health = m_destroyable.HealthRatio;
        if (m_lastHealthValue > health && Time.time > m_holdEndTime)
        {
            m_holdEndTime = Time.time + m_damageHoldTime;
        }
        m_lastHealthValue = health;

        if (m_healthFill != null)
        {
            m_healthFill.fillAmount = health;
        }

        if (Time.time > m_holdEndTime || m_delayedHealthValue < health)
        {
            m_delayedHealthValue = Mathf.MoveTowards(m_delayedHealthValue, health, m_speed * Time.deltaTime);
        }

        if (m_healthFillDamage != null)
        {
            m_healthFillDamage.fillAmount = m_delayedHealthValue;
        }
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Shows a_destroyable's health (hides the bar for null); the label takes the combatant's name
    /// when asked.
    /// </summary>
    public virtual void Init(Destroyable a_destroyable, bool a_putNameOnLabel = true)
    {
        m_destroyable = a_destroyable;
        gameObject.SetActive(m_visible && a_destroyable != null);

        if (a_destroyable == null)
        {
            return;
        }

        AI ai = a_destroyable.GetComponent<AI>();
        if (ai != null)
        {
            ai.HealthBar = this;
        }

        if (m_label != null)
        {
            if (a_putNameOnLabel && ai != null && ai.Ref != null)
            {
                UIUtils.SetLabelText(m_label, ai.Ref.Name, ai.Ref.StringLibrary);
            }
            else
            {
                m_label.text = string.Empty;
            }
        }

        m_lastHealthValue = a_destroyable.HealthRatio;
        m_delayedHealthValue = m_lastHealthValue;
        m_holdEndTime = 0.0f;

        if (m_healthFill != null)
        {
            m_healthFill.fillAmount = m_lastHealthValue;
        }
        if (m_healthFillDamage != null)
        {
            m_healthFillDamage.fillAmount = m_delayedHealthValue;
        }
    }

    /// <summary>
    /// Shows or hides the bar; a bar without a combatant stays hidden.
    /// </summary>
    public void SetVisible(bool a_visible)
    {
        m_visible = a_visible;
        gameObject.SetActive(m_visible && m_destroyable != null);
    }

    #endregion
}
