/*
 * Places an up and a down button over a carousel browser's attach points so they drive its
 * sub-card navigation. Attach binds to one browser at a time: it anchors the buttons, adds this
 * object's selectable group to the browser's groups and subscribes to its sub-card display event,
 * and Detatch undoes those steps. The buttons are shown only while the browser reports its sub
 * cards as displayed.
 */
using UnityEngine;

[RequireComponent(typeof(UISelectableGroup))]
public class CarouselSubMenuControls2D : MonoBehaviour
{
	[SerializeField]
	private UISelectable m_upButton;

	[SerializeField]
	private UISelectable m_downButton;

	private CarouselBrowser m_carouselBrowser;

	private UISelectableGroup m_selectableGroup;

	/// <summary>
	/// Looked up on first use, so callers can use it even before Awake has run.
	/// </summary>
	public UISelectableGroup SelectableGroup
	{
		get
		{
			if (m_selectableGroup == null)
			{
				m_selectableGroup = GetComponent<UISelectableGroup>();
			}
			return m_selectableGroup;
		}
	}

	private void Awake()
	{
		Show(false);
		m_upButton.SelectAction = OnUpPressed;
		m_downButton.SelectAction = OnDownPressed;
	}

	public void Attach(CarouselBrowser a_carousel, Camera a_camera)
	{
		// Attaching to the browser already held does nothing; a different browser first detatches
		// the old one.
		if (!(m_carouselBrowser == a_carousel))
		{
			if (m_carouselBrowser != null)
			{
				Detatch();
			}
			m_carouselBrowser = a_carousel;
			AttachButton(m_upButton, a_camera, m_carouselBrowser.SubUpAttachPoint);
			AttachButton(m_downButton, a_camera, m_carouselBrowser.SubDownAttachPoint);
			m_carouselBrowser.SelectableGroup.Groups.Add(SelectableGroup);
			m_carouselBrowser.OnSubCardsDisplayed += HandleOnSubCardsDisplayed;
		}
	}

	public void Detatch()
	{
		// Detatch clears m_carouselBrowser, so the buttons no longer drive the old carousel.
		if (!(m_carouselBrowser == null))
		{
			m_carouselBrowser.OnSubCardsDisplayed -= HandleOnSubCardsDisplayed;
			m_carouselBrowser.SelectableGroup.Groups.Remove(SelectableGroup);
			m_carouselBrowser = null;
			Show(false);
		}
	}

	private void AttachButton(UISelectable a_selectable, Camera a_camera, GameObject a_attachPoint)
	{
		// Each button must carry a WorldToScreenAnchor, which is given the camera and the attach
		// point.
		WorldToScreenAnchor component = a_selectable.GetComponent<WorldToScreenAnchor>();
		component.Set(a_camera, a_attachPoint);
	}

	private void Show(bool a_show)
	{
		m_upButton.gameObject.SetActive(a_show);
		m_downButton.gameObject.SetActive(a_show);
	}

	private void HandleOnSubCardsDisplayed(bool a_visible)
	{
		Show(a_visible);
	}

	private void OnUpPressed(UISelectable a_selectable)
	{
		if (m_carouselBrowser != null)
		{
			m_carouselBrowser.SubUp();
		}
	}

	private void OnDownPressed(UISelectable a_selectable)
	{
		if (m_carouselBrowser != null)
		{
			m_carouselBrowser.SubDown();
		}
	}
}
