/*
 * Base for a navigation tab: it wraps a UISelectable, routes its select action and hover events to
 * public delegates, and switches between the normal and the locked icon. Subclasses override
 * Locked and Set. Set must run before selection does anything.
 */
using UnityEngine;

public class UINavTab : MonoBehaviour
{
	[SerializeField] protected UISprite m_icon;
	[SerializeField] private	 UISprite m_lockedIcon;
	[SerializeField] protected UISprite m_background;
	[SerializeField] private UISelectable m_selectable;
	[SerializeField] private GameObject m_notificationIcon;

	public TabDelegate OnSelectEvent;
	public TabHoverDelegate OnHoverEvent;

	public delegate void TabDelegate(UINavTab a_tab);
	public delegate void TabHoverDelegate(UINavTab a_tab, bool a_hover);

    public UISelectable Selectable {get{return m_selectable;}}

    public virtual bool Locked {get{return false;}}
	
	public UISprite Icon {get{return m_icon;}}

	/// <summary>
	/// Write-only; does nothing when no notification icon is assigned.
	/// </summary>
	public bool DisplayNotificationPing {set{if(m_notificationIcon != null)m_notificationIcon.gameObject.SetActive(value);}}

	private void Awake()
	{
		if(m_notificationIcon != null)
		{
			m_notificationIcon.gameObject.SetActive(false);
		}
	}

	private void Start()
	{
		// The hover handler is added in Start and removed in OnDestroy, so hovers are routed only
		// between those calls.
		Selectable.OnHoverEvent += OnHovered;
	}

	private void OnDestroy()
	{
		Selectable.OnHoverEvent -= OnHovered;
	}

	/// <summary>
	/// Until Set runs, the selectable has no select action from this tab.
	/// </summary>
	public virtual void Set()
	{
		Selectable.SelectAction = OnSelected;
	}

	protected void SetSprite(string a_sprite)
	{
		// The sprite name is applied only when unlocked, so unlocking needs another SetSprite call
		// to show the real icon.
		bool locked = Locked;

		if(locked)
		{
			m_icon.enabled = false;
			if(m_lockedIcon != null)
			{
				m_lockedIcon.enabled = true;
			}
		}
		else
		{
			m_icon.spriteName = a_sprite;
			m_icon.enabled = true;
			if(m_lockedIcon != null)
			{
				m_lockedIcon.enabled = false;
			}
		}
	}

	/// <summary>
	/// Locked tabs swallow the selection without raising OnSelectEvent.
	/// </summary>
	protected virtual void OnSelected(UISelectable a_selectable)
	{
		bool locked = Locked;
		if(!locked)
		{
			//Call delegates
			if(OnSelectEvent != null)
			{
				OnSelectEvent(this);
			}
		}
	}

	protected virtual void OnHovered(UISelectable a_selectable, bool a_hover)
	{
		if(OnHoverEvent != null)
		{
			OnHoverEvent(this, a_hover);
		}
	}

	/// <summary>
	/// Applies one delay to every IMenuTween on the tab; Refresh in the challenge tab shows with
	/// that delay.
	/// </summary>
	public void SetTransitionDelay(float a_delay)
	{
		IMenuTween[] transitions = GetComponents<IMenuTween>();
		foreach(IMenuTween transition in transitions)
		{
			transition.ShowDelay = a_delay;
		}
	}
}
