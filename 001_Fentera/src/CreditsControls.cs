using UnityEngine;
using InControl;

/// <summary>
/// Starts auto-scrolling after a delay once its selectable or card is hovered, or on each enable
/// when it has neither; the right stick scrolls manually.
/// </summary>
public class CreditsControls : MonoBehaviour
{
	public delegate void OnAutoScrollCompleteHandler();

	private enum Constrain
	{
		Inside,
		Outside
	}

    [SerializeField]
    private Transform m_contents;

    [SerializeField]
    private Constrain m_constrain;

    [SerializeField]
    private UISelectable m_selectable;

    [SerializeField]
    private CardContainer m_cardContainer;

    [SerializeField]
    private UIScrollView m_scrollView;

    [SerializeField]
    private float m_autoScrollSpeed = 0f;

    [SerializeField]
    private float m_scrollSpeed = 0f;

    [SerializeField]
    private float m_autoScrollDelay;

	private float m_timer;
    private bool m_autoScroll;
    private Vector2 m_initialOffset;
    private OnAutoScrollCompleteHandler m_onAutoScrollComplete;
    private bool m_scrollContents = false;
    private bool m_allowManualScrolling = true;

	public float AutoScrollDelay
	{
		get
		{
			return m_autoScrollDelay;
		}
	}

    public OnAutoScrollCompleteHandler OnAutoScrollComplete
    {
        get
        {
            return m_onAutoScrollComplete;
        }
        set
        {
            m_onAutoScrollComplete = value;
        }
    }

    public bool AllowManualScrolling
    {
        set
        {
            m_allowManualScrolling = value;
        }
    }

    public bool ScrollContents
    {
        set
        {
            m_scrollContents = value;
        }
    }

	private void Awake()
	{
		if (m_selectable != null)
		{
			m_selectable.OnHoverEvent += this.OnSelected;
		}
		else if (m_cardContainer != null)
		{
			m_cardContainer.OnCardHoveredEvent += this.OnCardSelected;
		}

        if (m_scrollView.verticalScrollBar != null)
        {
            m_scrollView.verticalScrollBar.onPressed += OnScrollBarPressed;
        }
	}

    private void Start()
    {
        // Captured in Start, before any scrolling, as the base for the stop test.
        m_initialOffset = m_scrollView.panel.transform.localPosition;
    }

	private void OnEnable()
	{
        m_autoScroll = false;
        // Every enable cancels auto scroll and returns the view to its start.
        m_scrollView.ResetPosition();

		if (m_selectable == null &&
		    m_cardContainer == null)
		{
			this.OnSelected(null, true);
		}
	}

    public void ResetScrollView()
    {
        if (m_scrollView != null)
        {
            m_scrollView.ResetPosition();
        }
    }

	private void Update()
	{
		// Counts down in real time; auto scroll begins on the frame the timer goes below zero.
		if (m_timer > 0f)
		{
			m_timer -= RealTime.deltaTime;

			if (m_timer < 0f)
			{
				m_autoScroll = true;
			}
		}

        float force = 0f;

        // do auto scroll
        if (m_autoScroll == true)
        {
            force = m_autoScrollSpeed;
        }

        InputDevice inputDevice = InputManager.ActiveDevice;

		// do manual scroll
		if (m_allowManualScrolling &&
		    inputDevice != null)
		{
	        float power = inputDevice.RightStick.Y;

	        // Any stick input replaces the auto force for that frame and cancels auto scroll,
	        // which resumes only when a new selection restarts the timer. Pushing the stick up
	        // gives a negative force.
	        if (power != 0f)
	        {
	            force = -m_scrollSpeed * power;

	            if (m_autoScroll == true)
	            {
	                // cancel auto scroll if player is scrolling manually
	                m_autoScroll = false;
	            }
	        }
	    }

        bool stop = false;

		// NGUIs panels are weird
		// inside constrain
		//		regions: TOP = 0, LEFT = 0, BOTTOM = -y, RIGHT = x
		//		offset:  TOP = soft.y, LEFT = -soft.x, BOTTOM = -y + soft.y, RIGHT = x - soft.x
		//		we don't want it until the opposite has clipped by size
		// outside constrain
		//		regions: TOP = 0, LEFT = 0, BOTTOM = -y, RIGHT = x
		//		offset:  TOP = soft.y, LEFT = -soft.x, BOTTOM = -y + soft.y, RIGHT = x - soft.x
		//		we don't want to stop it great before both regions have clipped! horrid

        Vector2 regionOffset = Vector2.zero;

        if (m_constrain == Constrain.Inside)
		{
            // Shifts the test by the clip height minus its softness, so with the inside constraint
            // the whole panel height must pass first.
            regionOffset.y = m_scrollView.panel.baseClipRegion.w - m_scrollView.panel.clipSoftness.y;
		}

        // give a margin for clipping seamlessly
        Vector2 offset = m_scrollView.panel.clipOffset + m_initialOffset + m_scrollView.panel.clipSoftness - regionOffset;

        // reverse offset because credits move the opposite way
        offset.y -= force;

        if (m_constrain == Constrain.Inside)
        {
            // complete once the bottom region to the bottom of the panel has cleared completely + the whole size of the scrollview
            if (Mathf.Abs(offset.y) >= m_scrollView.bounds.size.y ||
                regionOffset.y + offset.y > 0f)
            {
                stop = true;
            }
        }
        else
        {
            // complete once the clip offset is fully out of view
            if (Mathf.Abs(offset.y) >= m_scrollView.bounds.size.y)
            {
                stop = true;
            }
        }

        if (stop == false)
        {
        	// ignore time scale, still in main menu
            force = force * Time.unscaledDeltaTime * 60f;

            // Moving the contents transform directly leaves the scroll view's own position
            // untouched.
            if (m_scrollContents)
            {
                m_contents.transform.Translate(new Vector3(0, force, 0));
            }
            else
            {
                m_scrollView.MoveRelative(Vector3.up * force);
            }
        }
        else if (m_autoScroll == true)
        {
            // The completion callback fires once per auto-scroll run, and only when auto scroll
            // reaches the end; a manual scroll to the end does not call it.
            m_autoScroll = false;

            if (m_onAutoScrollComplete != null)
            {
                m_onAutoScrollComplete.Invoke();
            }
        }
	}

	private void OnSelected(UISelectable a_selectable, bool a_selected)
	{
		if (a_selected == true)
		{
			m_timer = m_autoScrollDelay;
		}
	}

	private void OnCardSelected(CardContainer a_container, Card a_card, bool a_selected)
	{
		this.OnSelected(a_card.Selectable, a_selected);
	}

    private void OnScrollBarPressed()
    {
        // Grabbing the scroll bar cancels auto scroll without restarting the delay timer.
        m_autoScroll = false;
    }
}
