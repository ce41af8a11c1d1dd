/*
 * Drives a boss health bar from one or more AI units. Init collects their Destroyable and
 * Protection components, seeds the fills and shows the bar through the Transition. Each frame,
 * Update averages the health ratios and remaps them so any living health shows at least
 * healthFillMin. It snaps the main fill to that target and lets a second damage fill trail behind
 * after a half-second hold. The death tweens play forward when the trailing fill reaches zero and
 * play in reverse when health climbs back from zero. A protection fill averages the Protection
 * ratios the same way and eases toward its target at double speed.
 */
using System.Collections.Generic;

using UnityEngine;

public class BossHealthBar : MonoBehaviour
{
    [System.Serializable]
    public class TweenData
    {
        public UITweener[] onDeadTweens;
    }

    [System.Serializable]
    public class BarData
    {
        /// <summary>
        /// Fraction of the bar shown for any health above zero; the rest of the range is scaled
        /// into what remains, so full health still reads 1.
        /// </summary>
        public float healthFillMin;
        public UISprite healthBG;
        public UISprite healthFill;
        /// <summary>
        /// Trailing fill that lags behind healthFill to show recently lost health.
        /// </summary>
        public UISprite healthFillDamage;

        public float protectionFillMin;
        public UISprite protectionFill;
    }

    [SerializeField]
    private BarData m_barData;

    [SerializeField]
    private Transition m_transition;

    [SerializeField]
    private UILabel m_label;

    [SerializeField]
    private TweenData m_tweenData;

    /// <summary>
    /// Fill units per second at which the damage fill catches up; the protection fill moves at
    /// twice this rate.
    /// </summary>
    [SerializeField]
    private float m_speed = 1.0f;

    private float m_targetHealthValue;

    /// <summary>
    /// Not reset by Init, so after a new Init the damage fill moves from its old value toward the
    /// new health.
    /// </summary>
    private float m_delayedHealthValue;

    private float m_lastHealthValue;

    /// <summary>
    /// Writing this also pushes the value into the sprite, so the main fill always mirrors the
    /// cached value.
    /// </summary>
    private float HealthValue
    {
        get
        {
            return m_lastHealthValue;
        }
        set
        {
            m_lastHealthValue = value;
            m_barData.healthFill.fillAmount = m_lastHealthValue;
        }
    }

    private float m_targetProtectionValue;

    private float m_lastProtectionValue;

    private float ProtectionValue
    {
        get
        {
            return m_lastProtectionValue;
        }
        set
        {
            m_lastProtectionValue = value;
            m_barData.protectionFill.fillAmount = m_lastProtectionValue;
        }
    }

    /// <summary>
    /// True only when Init found at least one Protection component.
    /// </summary>
    private bool DisplayProtection
    {
        get
        {
            return m_protection.Count > 0;
        }
    }

    private List<Destroyable> m_destroyables = new List<Destroyable>();
    private List<Protection> m_protection = new List<Protection>();

    /// <summary>
    /// Previous frame's target, used to detect a drop; -1 means the first frame can never count as
    /// one.
    /// </summary>
    private float m_oldTargetHealthValue = -1.0f;
    /// <summary>
    /// Time before which the damage fill holds still.
    /// </summary>
    private float m_healthChangeTime = -1.0f;

    private void Update()
    {
        // Handle damage delays.
        if (m_destroyables.Count > 0)
        {
            m_targetHealthValue = 0.0f;
            for (int i = 0; i < m_destroyables.Count; i++)
            {
                m_targetHealthValue += m_destroyables[i].HealthRatio;
            }
            // With no destroyables this whole block is skipped and the target keeps the value Init
            // left.
            m_targetHealthValue /= m_destroyables.Count;

            // Apply the "healthFillMin" to 1). have a min amount of fill even when the health is 0 (visually) 
            // 2). properly scale any health above 0.  without this, the health is slightly off.
            if (m_targetHealthValue > 0.0f)
            {
                // Example: with healthFillMin 0.1 a ratio of 0.5 becomes 0.1 + 0.5 * 0.9 = 0.55, a
                // ratio of 1 stays 1, and 0 stays 0.
                m_targetHealthValue = m_barData.healthFillMin + (m_targetHealthValue * (1.0f - m_barData.healthFillMin));
            }

            // A drop starts a 0.5 s hold; further drops inside that window do not extend it,
            // because Time.time is not yet past the hold time.
            if (m_oldTargetHealthValue > m_targetHealthValue && Time.time > m_healthChangeTime)
            {
                m_healthChangeTime = Time.time + 0.5f;
            }

            m_oldTargetHealthValue = m_targetHealthValue;
        }

        // Health bar const setting.
        if (Mathf.Abs(HealthValue - m_targetHealthValue) > 0.001f)
        {
            var oldHealthValue = HealthValue;

            HealthValue = m_targetHealthValue;

            // Comes back from zero.
            if (oldHealthValue <= 0.0f && HealthValue > 0.0f)
            {
                PlayTweens(m_tweenData.onDeadTweens, true);
            }
        }

        // Health bar delayed setting.
        if (Mathf.Abs(HealthValue - m_delayedHealthValue) > 0.001f && Time.time > m_healthChangeTime)
        {
            float oldHealthValue = m_delayedHealthValue;

            m_delayedHealthValue = Mathf.MoveTowards(m_delayedHealthValue, HealthValue, m_speed * Time.deltaTime);
            m_barData.healthFillDamage.fillAmount = Mathf.Clamp01(m_delayedHealthValue - 0.001f);

            // Slams to zero.
            if (oldHealthValue > 0.0f && m_delayedHealthValue <= 0.0f)
            {
                PlayTweens(m_tweenData.onDeadTweens, false);
            }
        }

        if (DisplayProtection)
        {
            m_targetProtectionValue = 0.0f;

            // While the health target is zero the protection target stays 0, so the protection
            // fill drains with the boss.
            if (m_targetHealthValue > 0.0f)
            {
                for (int i = 0; i < m_protection.Count; i++)
                {
                    m_targetProtectionValue += m_protection[i].HealthRatio;
                }

                m_targetProtectionValue /= m_protection.Count;
            }

            // Have a min amount of fill whenever there is any protection left (visually).
            if (m_targetProtectionValue > 0.0f)
            {
                // Example: with protectionFillMin 0.2 an average ratio of 0.25 becomes 0.25 * 0.8
                // + 0.2 = 0.4.
                m_targetProtectionValue = (m_targetProtectionValue * (1.0f - m_barData.protectionFillMin)) + m_barData.protectionFillMin;
            }

            // Protection bar.
            if (Mathf.Abs(ProtectionValue - m_targetProtectionValue) > 0.001f)
            {
                ProtectionValue = Mathf.MoveTowards(ProtectionValue, m_targetProtectionValue, m_speed * Time.deltaTime * 2.0f);
            }
        }
    }

    public void SetVisible(bool a_visible)
    {
        if (a_visible)
        {
            m_transition.SetAutoShow();
        }
        else
        {
            m_transition.SetAutoHide(false);
        }
    }

    /// <summary>
    /// Rebinds the bar to a new set of units; a null or empty list hides it instead. The first unit
    /// supplies the label name.
    /// </summary>
    public void Init(List<AI> a_bossAI, bool a_putNameOnLabel = true)
    {
        m_destroyables.Clear();
        m_protection.Clear();

        if (a_bossAI == null || a_bossAI.Count == 0)
        {
            SetVisible(false);
        }
        else
        {
            AI bossAI = a_bossAI[0];

            for (int i = 0; i < a_bossAI.Count; i++)
            {
                AI ai = a_bossAI[i];

                Destroyable destroyable = ai.GetComponent<Destroyable>();
                if (destroyable != null)
                {
                    m_destroyables.Add(destroyable);
                }

                Protection protection = ai.GetComponent<Protection>();
                if (protection != null)
                {
                    m_protection.Add(protection);
                }
            }

            // Rewinds the death tweens so a previous boss's death state does not carry over.
            ResetTweens(m_tweenData.onDeadTweens);

            if (m_label != null)
            {
                if (a_putNameOnLabel)
                {
                    if (bossAI != null)
                    {
                        UIUtils.SetLabelText(m_label, bossAI.Ref.Name, bossAI.Ref.StringLibrary);
                    }
                }
                else
                {
                    m_label.text = string.Empty;
                }
            }

            // Seeds the main fill with the plain average, without the healthFillMin remap; the
            // next Update replaces it with the remapped target.
            m_targetHealthValue = 0.0f;
            for (int i = 0; i < m_destroyables.Count; i++)
            {
                m_targetHealthValue += m_destroyables[i].HealthRatio;
            }
            m_targetHealthValue /= m_destroyables.Count;
            HealthValue = m_targetHealthValue;

            if (DisplayProtection)
            {
                m_targetProtectionValue = 0.0f;
                for (int i = 0; i < m_protection.Count; i++)
                {
                    m_targetProtectionValue += m_protection[i].HealthRatio;
                }
                m_targetProtectionValue /= m_protection.Count;
                ProtectionValue = m_targetProtectionValue;
            }
            else
            {
                // Without protection the fill is forced empty so nothing from a previous boss
                // remains.
                ProtectionValue = 0.0f;
            }

            SetVisible(true);
        }
    }

    /// <summary>
    /// Rewinds each tweener to its start without playing it; a null array is ignored.
    /// </summary>
    protected void ResetTweens(UITweener[] a_tweeners)
    {
        if (a_tweeners != null)
        {
            foreach (UITweener tweener in a_tweeners)
            {
                tweener.ResetToBeginning();
            }
        }
    }

    /// <summary>
    /// Each tweener is rewound first, so it always replays from the start whatever state it was in.
    /// </summary>
    protected void PlayTweens(UITweener[] a_tweeners, bool a_reverse = false)
    {
        if (a_tweeners != null)
        {
            foreach (UITweener tweener in a_tweeners)
            {
                tweener.ResetToBeginning();

                if (a_reverse)
                {
                    tweener.PlayReverse();
                }
                else
                {
                    tweener.PlayForward();
                }
            }
        }
    }

    /// <summary>
    /// Disables each tweener, freezing it where it is.
    /// </summary>
    protected void StopTweens(UITweener[] a_tweeners)
    {
        if (a_tweeners != null)
        {
            foreach (UITweener tweener in a_tweeners)
            {
                tweener.enabled = false;
            }
        }
    }
}
