/*
 * Base for the radial HUD stats: subclasses supply data through CanUpdate, CalculateRatio, the two
 * strings and Init, and may hook UpdateRatio and OnUpdate. Enabling calls Init, then sets the text
 * and ring at once, or fades the overlay and empties the ring when there is nothing to show. Each
 * Update refreshes the labels and eases the stored ratio toward the newly calculated target with
 * SmoothDamp, passing both values to UpdateRatio, and then calls OnUpdate. Show and Fade switch
 * the overlay between its starting and disabled colours, and PlayTweens and StopTweens restart or
 * halt groups of NGUI tweeners.
 */
using UnityEngine;


/// <summary>
/// Base for radial stat UI prefabs.
/// </summary>
public abstract class PlayerRadialStatUI : MonoBehaviour
{
    [SerializeField]
    private UIProgressBar m_progressBar;
    /// <summary>
    /// x and y are the bar values for ratios 0 and 1.
    /// </summary>
    [SerializeField]
    private Vector2 m_progressBarBounds;
    [SerializeField]
    private UISprite m_overlaySprite;
    [SerializeField]
    private UILabel m_currentLabel;
    [SerializeField]
    private UILabel m_totalLabel;
    [SerializeField]
    private Color m_disabledOverlayColour;


    /// <summary>
    /// The smoothed ratio last applied; the bar and subclasses display this value.
    /// </summary>
    private float m_lastRatio;
    private float m_targetRatio;
    /// <summary>
    /// SmoothDamp's velocity, carried between frames and not reset by a snap.
    /// </summary>
    private float m_ratioVelocity;
    private Color m_initialOverlayColor;


    protected float LastRatio
    {
        get { return m_lastRatio; }
    }


    protected float TargetRatio
    {
        get { return m_targetRatio; }
    }


    protected UILabel CurrentLabel
    {
        get { return m_currentLabel; }
    }


    protected UILabel TotalLabel
    {
        get { return m_totalLabel; }
    }


    protected UISprite OverlaySprite
    {
        get { return m_overlaySprite; }
    }


    protected abstract bool CanUpdate
    {
        get;
    }


    protected abstract string CurrentString
    {
        get;
    }


    protected abstract string TotalString
    {
        get;
    }


    protected abstract void Init();


    protected abstract float CalculateRatio();


    protected virtual void OnUpdate()
    { }


    private void Awake()
    {
        // The colour Show returns to, read here before OnEnable can call Fade.
        m_initialOverlayColor = OverlaySprite.color;
    }

    protected virtual void OnEnable()
    {
        // Init runs before CanUpdate is read, so subclasses gather their data there.
        Init();

        if (CanUpdate)
        {
            Show();
            UpdateText();

            float newRatio = CalculateRatio();
            // Passing the same value for both arguments makes the ring jump straight to it without
            // easing.
            UpdateRatio(newRatio, newRatio);
        }
        else
        {
            Fade();
            UpdateRatio(0f, 0f);
        }
    }


    private void UpdateText()
    {
        if (CurrentLabel != null)
        {
            CurrentLabel.text = CurrentString;
        }
        if (m_totalLabel != null)
        {
            m_totalLabel.text = TotalString;
        }
    }


    protected virtual void Update()
    {
        if (CanUpdate)
        {
            UpdateText();

            m_targetRatio = CalculateRatio();
            float diff = m_targetRatio - LastRatio;

            // Example: LastRatio 0.500 and target 0.503 differ by 0.003 and snap; a target of 0.6
            // is eased with a smooth time of 0.1 seconds.
            if (Mathf.Abs(diff) > 0f)
            {
                // Snap to target ratio if within 0.5% of it
                if (Mathf.Abs(diff) < 0.005f)
                {
                    UpdateRatio(m_targetRatio, m_targetRatio);
                }
                else
                {
                    // Do a quick SmoothDamp
                    float newRatio = Mathf.SmoothDamp(LastRatio, m_targetRatio, ref m_ratioVelocity, 0.1f);
                    // a_value carries the target, so subclasses can react to the real value before
                    // the ring catches up.
                    UpdateRatio(m_targetRatio, newRatio);
                }
            }
        }

        // Runs even when CanUpdate is false.
        OnUpdate();
    }


    protected void Show()
    {
        GoTweenConfig tweenConfig = new GoTweenConfig()
            .colorProp("color", m_initialOverlayColor);

        Go.to(OverlaySprite, 0.2f, tweenConfig);
    }


    protected void Fade()
    {
        GoTweenConfig tweenConfig = new GoTweenConfig()
            .colorProp("color", m_disabledOverlayColour);

        Go.to(OverlaySprite, 0.2f, tweenConfig);
    }


    protected virtual void UpdateRatio(float a_value, float a_smoothValue)
    {
        m_lastRatio = a_smoothValue;

        if (m_progressBar != null)
        {
            // Example: bounds (0, 0.75) and a ratio of 0.5 give 0.375.
            m_progressBar.value = LastRatio * (m_progressBarBounds.y - m_progressBarBounds.x) + m_progressBarBounds.x;
        }
    }


    protected void PlayTweens(UITweener[] a_tweeners, bool a_reverse = false)
    {
        if (a_tweeners != null)
        {
            foreach (UITweener tweener in a_tweeners)
            {
                // Each tweener is rewound before playing, so repeated calls restart it.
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


    protected void StopTweens(UITweener[] a_tweeners)
    {
        if (a_tweeners != null)
        {
            foreach (UITweener tweener in a_tweeners)
            {
                // A disabled tweener stops updating and leaves its target where it was.
                tweener.enabled = false;
            }
        }
    }
}
