using UnityEngine;

/// <summary>
/// Curator for IMenuTween.
/// This class is the main interface for shows / hides.
/// </summary>
public class Transition : MonoBehaviour
{
    /// <summary>
    /// When false, show and hide calls only record MenuShow and fire its events; no tweens run and
    /// zero time is returned.
    /// </summary>
    [SerializeField] private bool m_autoShow = true;
    [SerializeField] private bool m_deactivateOnHide;
    [SerializeField] private bool m_yield = true;
    [SerializeField] private GameObject m_tweensInGroup;
    [SerializeField] private GameObject m_tweensOutGroup;

    /// <summary>
    /// The requested state. The screen is only visible when auto show is also on (see IsShowing).
    /// </summary>
    private bool m_menuShow;

    /// <summary>
    /// With no group set, both arrays hold every IMenuTween on this GameObject, so each tween
    /// handles both show and hide.
    /// </summary>
    private IMenuTween[] m_tweensIn;
    private IMenuTween[] m_tweensOut;

    /*===============================================================================================
    |  Delegates Go Here																				|
    ===============================================================================================*/

    public delegate void TransitionDelegate(Transition a_transition);

    /// <summary>
    /// Return all of the tweens used by the transition.
    /// </summary>
    public IMenuTween[] TweensIn { get { return m_tweensIn; } }

    /// <summary>
    /// Return all of the tweens used by the transition.
    /// </summary>
    public IMenuTween[] TweensOut { get { return m_tweensOut; } }

    /// <summary>
    /// True only when a show was requested and auto show is on. Either flag alone leaves the screen
    /// hidden.
    /// </summary>
    public bool IsShowing { get { return MenuShow && AutoShow; } }

    public bool DeactivateOnHide
    {
        set { m_deactivateOnHide = value; }
    }

#region Public Delegates
    public TransitionDelegate OnMenuShow;
    public TransitionDelegate OnMenuHide;
#endregion

    public bool Yield
    {
        get { return m_yield; }
    }
    
#region Destructive transitions
    /// <summary>
    /// True while any tween in either set has a GoTween that is neither Complete nor Destroyed.
    /// </summary>
    public bool IsTransitioning
    {
        get
        {
            return CheckIsTransitioning(m_tweensIn) || CheckIsTransitioning(m_tweensOut);
        }
    }
#endregion
    
    private void Awake()
    {

        // We need to handle the case where the tween Components are going to be on another GameObject than the one
        // with this Transition, and instead, we use the group GameObject if it is set (intended primarily for
        // supporting the use of ScaleTweenRelative (which needs the "GameObject" to have a renderer)
        if (m_tweensInGroup != null)
        {
            m_tweensIn = m_tweensInGroup.GetComponents<IMenuTween>();
        }
        else
        {
            m_tweensIn = GetComponents<IMenuTween>();
        }
        if (m_tweensOutGroup != null)
        {
            m_tweensOut = m_tweensOutGroup.GetComponents<IMenuTween>();
        }
        else
        {
            m_tweensOut = GetComponents<IMenuTween>();
        }

        // Snap to the shown state first, so the ITransitionAwake and ITransitionStart hooks below
        // run against the shown layout. Snapping hidden before them would change what they see.
        SnapShow();

        ITransitionAwake[] awakes = GetComponentsInChildren<ITransitionAwake>();
        for (int i = 0; i < awakes.Length; i++)
        {
            // Called directly from this Awake, before any show has run.
            awakes[i].Awake();
        }

        ITransitionStart[] starts = GetComponentsInChildren<ITransitionStart>();
        for (int i = 0; i < starts.Length; i++)
        {
            starts[i].Start();
        }

        SnapHide();

        // Every screen starts hidden. With m_deactivateOnHide it also starts inactive, along with
        // both groups.
        if (m_deactivateOnHide)
        {
            Activate(false);
        }
    }

    public bool MenuShow
    {
        get
        {
            return m_menuShow;
        }
        // Fires OnMenuShow or OnMenuHide on every assignment, even when the value is unchanged, so
        // a repeated SetMenuShow raises the event again.
        private set
        {
            m_menuShow = value;

            if (m_menuShow)
            {
                if (OnMenuShow != null)
                {
                    OnMenuShow(this);
                }
            }
            else
            {
                if (OnMenuHide != null)
                {
                    OnMenuHide(this);
                }
            }
        }
    }

    public bool AutoShow
    {
        get
        {
            return m_autoShow;
        }
    }

    /// <summary>
    /// Run the show animations.
    /// </summary>
    /// <returns>the delay for the show
    /// </returns>
    public float SetMenuShow(float a_delay)
    {
        // Animates only on a hidden-to-shown change with auto show on. Otherwise it sets the flag,
        // still firing OnMenuShow, and reports zero time.
        if (!MenuShow && m_autoShow)
        {
            // Set before Show, so OnMenuShow listeners run before any tween starts.
            MenuShow = true;
            return Show(a_delay);
        }
        else
        {
            MenuShow = true;
            return 0.0f;
        }
    }

    /// <summary>
    /// Convenience for SetMenuShow (delay) 0
    /// </summary>
    public float SetMenuShow()
    {
        return SetMenuShow(0.0f);
    }

    /// <summary>
    /// Run the hide animations
    /// </summary>
    public float SetMenuHide()
    {
        if (MenuShow && m_autoShow)
        {
            MenuShow = false;
            return Hide();
        }
        else
        {
            MenuShow = false;
            return 0.0f;
        }
    }

    public float SetAutoShow(float a_delay, bool a_snap = false)
    {
        // Acts only when auto show was off: it is turned back on, and the screen is shown only if a
        // show had been requested. Otherwise zero is returned; the snap path also returns zero.
        if (!m_autoShow)
        {
            m_autoShow = true;

            if (!m_menuShow)
            {
                return 0.0f;
            }

            if (a_snap)
            {
                SnapShow();

                if (m_deactivateOnHide)
                {
                    Activate(true);
                }
            }
            else
            {
                return Show(a_delay);
            }
        }

        return 0.0f;
    }

    public float SetAutoShow()
    {
        return SetAutoShow(0.0f);
    }

    public float SetAutoHide(bool a_snap = false)
    {
        float timer = 0.0f;

        if (m_autoShow && m_menuShow)
        {
            if (a_snap)
            {
                SnapHide();

                if (m_deactivateOnHide)
                {
                    Activate(false);
                }
            }
            else
            {
                timer = Hide();
            }
        }

        // Cleared whatever the prior state, so a later SetMenuShow records the flag but plays
        // nothing.
        m_autoShow = false;
        return timer;
    }

    private void SnapShow()
    {
        if (m_tweensIn != null)
        {
            for (int i = 0; i < m_tweensIn.Length; i++)
            {
                m_tweensIn[i].SnapShow();
            }
        }
    }

    private void SnapHide()
    {
        if (m_tweensOut != null)
        {
            for (int i = 0; i < m_tweensOut.Length; i++)
            {
                m_tweensOut[i].SnapHide();
            }
        }
    }

    /// <summary>
    /// Calls Show on all the tweens
    /// </summary>
    /// <param name="a_delay">The delay related to the button push</param>
    /// <returns>The max delay (tween delay + parameter delay) among all the tweens</returns>
    private float Show(float a_delay)
    {
        // Reactivate before starting tweens so the GameObject and both groups are active while
        // they run.
        if (m_deactivateOnHide)
        {
            Activate(true);
        }

        float maxTimer = 0.0f;

        if (m_tweensIn != null)
        {
            for (int i = 0; i < m_tweensIn.Length; i++ )
            {
                float timer = m_tweensIn[i].Show(a_delay);
                // Example: tweens returning 0.4 and 0.8 make this return 0.8.
                maxTimer = Mathf.Max(maxTimer, timer); //record max delay result
            }
        }
        return maxTimer;
    }

    private float Hide()
    {
        float maxTimer = 0.0f;
        GoTween tweenWithMaxTimer = null;

        if (m_tweensOut != null)
        {
            for (int i = 0; i < m_tweensOut.Length; i++)
            {
                float delayTime = m_tweensOut[i].Hide();
                // Only a tween with a GoTween can carry the deactivation callback, so a tween
                // returning time without one never holds off deactivation. Strict greater-than
                // keeps the first of equal times.
                if (delayTime > maxTimer && m_tweensOut[i].currentTween != null)
                {
                    tweenWithMaxTimer = m_tweensOut[i].currentTween;
                    maxTimer = delayTime;
                }
            }
        }

        if (m_deactivateOnHide)
        {
            // we need to make sure the tween is finished before we deactivate
            if (tweenWithMaxTimer != null)
            {
                tweenWithMaxTimer.setOnCompleteHandler(a => Activate(false));
            }
            else
            {
                // No tween with positive time and a GoTween, so deactivate at once.
                Activate(false);
            }
        }

        return maxTimer;
    }

    private void Activate(bool a_tf)
    {
        gameObject.SetActive(a_tf);
        // For NGUI stuff that resides in a secondary group and still needs to be disabled
        if (m_tweensInGroup != null)
        {
            m_tweensInGroup.SetActive(a_tf);
        }

        if (m_tweensOutGroup != null)
        {
            m_tweensOutGroup.SetActive(a_tf);
        }
    }

    private bool CheckIsTransitioning(IMenuTween[] a_tweens)
    {
        if (a_tweens != null)
        {
            for (int i = 0; i < a_tweens.Length; i++)
            {
                GoTween tween = a_tweens[i].currentTween;
                // A null tween, or one Complete or Destroyed, counts as idle.
                if (tween != null && tween.state != GoTweenState.Complete && tween.state != GoTweenState.Destroyed)
                {
                    return true;
                }
            }
        }

        return false;
    }
}
