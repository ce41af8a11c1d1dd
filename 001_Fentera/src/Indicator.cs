/*
 * Draws an edge-of-screen arrow, and optionally an icon, pointing toward this object whenever the
 * player camera can't see it or it is too far from the screen center. Enabling and disabling add
 * and remove the component in UI2D.Instance.Indicators. The UIElement and UIIconElement setters
 * style each assigned UI object and hide it. Each LateUpdate projects the position with the player
 * camera and derives a clockwise-from-up angle. It then places, rotates, scales and shows or hides
 * both elements on an ellipse inside the UI root's virtual screen.
 */
using System;
using Fentera.Cameras;
using UnityEngine;

public class Indicator : MonoBehaviour
{
	[SerializeField]
	private Texture2D m_texture;

	[SerializeField]
	private Texture2D m_iconTexture;

	[SerializeField]
	private Color m_color = new Color(1f, 0.5f, 0f);

	[SerializeField]
	private Color m_iconColor = new Color(1f, 0.5f, 0f);

	[SerializeField]
	private float m_size = 0.15f;

	[SerializeField]
	private float m_depth = -100f;

	/// <summary>
	/// Fraction of the shorter screen side; a target farther than this from the center counts as
	/// offscreen even inside the frustum.
	/// </summary>
	[SerializeField]
	private float m_offscreenRadius = 0.65f;

	[SerializeField]
	private bool m_pulseAlpha = true;

	[SerializeField]
	private Vector2 m_pulseAlphaRange = new Vector2(0.8f, 1f);

	[SerializeField]
	private float m_frequency = 10f;

	[SerializeField]
	private float m_indicatorRadius = 0.75f;

	[SerializeField]
	private float m_iconSize = 0.15f;

	[SerializeField]
	private float m_iconRadius = 0.6f;

	private UIIndicator m_uiElement;

	private UIIndicator m_uiIconElement;

	private float m_angle;

	private bool m_isOnscreen;

	private bool m_visible = true;

	public bool Visible
	{
		set => m_visible = value;
	}

	public Color Color
	{
		get => m_color;
		set => m_color = value;
	}

	public UIIndicator UIElement
	{
		get => m_uiElement;
		set
		{
			m_uiElement = value;
			if (m_uiElement != null)
			{
				m_uiElement.Texture.mainTexture = m_texture;
				m_uiElement.Texture.color = m_color;
				// A 1x1 widget lets LateUpdate's localScale set the size in UI units directly.
				m_uiElement.Texture.width = 1;
				m_uiElement.Texture.height = 1;
				m_uiElement.Texture.transform.localPosition = new Vector3(0f, 1f, 0f);
				m_uiElement.gameObject.SetActive(value: false);
			}
		}
	}

	public bool HasIcon => m_iconTexture != null;

	public UIIndicator UIIconElement
	{
		get => m_uiIconElement;
		set
		{
			m_uiIconElement = value;
			if (m_uiIconElement != null)
			{
				m_uiIconElement.Texture.mainTexture = m_iconTexture;
				m_uiIconElement.Texture.color = m_iconColor;
				m_uiIconElement.Texture.width = 1;
				m_uiIconElement.Texture.height = 1;
				m_uiIconElement.GetComponent<UIPanel>().depth = 1;
				m_uiIconElement.gameObject.SetActive(value: false);
			}
		}
	}

	private Camera UICamera => UI2D.Instance.UICamera.cachedCamera;

	private UIRoot UIRoot => UI2D.Instance.UIRoot;

	private void OnEnable()
	{
		if ((bool)UIManager.Instance && (bool)UI2D.Instance)
		{
			UI2D.Instance.Indicators.Add(this);
		}
	}

	private void OnDisable()
	{
		if ((bool)UIManager.Instance && (bool)UI2D.Instance)
		{
			UI2D.Instance.Indicators.Remove(this);
		}
	}

	private void LateUpdate()
	{
		if (!PlayerCamera.Instance)
		{
			return;
		}
		Transform transform = base.transform;
		Camera playerCamera = PlayerCamera.Instance.GetComponent<Camera>();
		Vector3 screenPoint = playerCamera.WorldToScreenPoint(transform.position);
		Vector2 offset = new Vector2(screenPoint.x - Screen.width / 2, screenPoint.y - Screen.height / 2);
		m_isOnscreen = PlayerCamera.Instance.IsWithinFrustum(new Bounds(transform.position, Vector3.one * 0.1f));
		float onscreenRadius = Mathf.Min(Screen.width, Screen.height) * m_offscreenRadius;
		// Example: on 1920x1080 with 0.65 the radius is 702 pixels, so a point 800 pixels right of
		// center is offscreen.
		m_isOnscreen &= offset.sqrMagnitude < onscreenRadius * onscreenRadius;
		offset *= m_indicatorRadius;
		// Atan2(x, y) with x first measures clockwise from straight up: a point right of center
		// gives 90, one below gives 180.
		float radians = Mathf.Atan2(offset.x, offset.y);
		float degrees = radians * 57.29578f;
		if (degrees < 0f)
		{
			degrees += 360f;
		}
		// Behind the camera the projection is mirrored through the center, so the angle is turned
		// by 180 to point the right way; 90 becomes 270.
		if (screenPoint.z > 0f)
		{
			m_angle = degrees;
		}
		else
		{
			m_angle = degrees + 180f;
			if (m_angle > 360f)
			{
				m_angle -= 360f;
			}
		}
		if (!(m_uiElement != null))
		{
			return;
		}
		Camera uiCamera = UICamera;
		UIRoot uiRoot = UIRoot;
		// Sizes use the UI root's virtual height and the UI camera's aspect, e.g. 1080 * 16/9 =
		// 1920 wide.
		float width = (float)uiRoot.activeHeight * uiCamera.aspect;
		float height = uiRoot.activeHeight;
		Rect rect = CalculateIndicatorRect(width, height, m_size, m_indicatorRadius);
		Vector2 center = new Vector2(rect.xMin + rect.width * 0.5f, rect.yMin + rect.height * 0.5f);
		m_uiElement.transform.localPosition = new Vector3(center.x, center.y, m_depth);
		// Negated because the angle runs clockwise while a positive z rotation turns
		// counterclockwise.
		m_uiElement.transform.localRotation = Quaternion.Euler(0f, 0f, 0f - m_angle);
		m_uiElement.transform.localScale = new Vector3(rect.width, rect.height, 1f);
		m_uiElement.gameObject.SetActive(!m_isOnscreen && m_visible);
		if (m_pulseAlpha)
		{
			// Sin spans -1..1, so alpha swings from x - (y - x) up to y; the default 0.8..1 range
			// gives 0.6..1.
			float alpha = Mathf.Sin(Time.time * m_frequency) * (m_pulseAlphaRange.y - m_pulseAlphaRange.x) + m_pulseAlphaRange.x;
			Color color = m_uiElement.Texture.color;
			m_uiElement.Texture.color = new Color(color.r, color.g, color.b, alpha);
		}
		if (m_uiIconElement != null)
		{
			if (!m_isOnscreen)
			{
				rect = CalculateIndicatorRect(width, height, m_iconSize, m_iconRadius);
				center = new Vector2(rect.xMin + rect.width * 0.5f, rect.yMin + rect.height * 0.5f);
				m_uiIconElement.transform.localPosition = new Vector3(center.x, center.y, m_depth - 1f);
				m_uiIconElement.transform.localScale = new Vector3(rect.width, rect.height, 1f);
			}
			m_uiIconElement.gameObject.SetActive(!m_isOnscreen && m_visible);
		}
	}

	/// <summary>
	/// Returns a square of side a_size * a_height, centered on an ellipse at m_angle whose
	/// half-axes are the half-extents minus half the square, times a_screenRadius. Example:
	/// 1920x1080 with size 0.15, radius 0.75 and angle 90 gives side 162 and a center of (659.25,
	/// 0) from the screen center.
	/// </summary>
	private Rect CalculateIndicatorRect(float a_width, float a_height, float a_size, float a_screenRadius)
	{
		float halfWidth = a_width * 0.5f;
		float halfHeight = a_height * 0.5f;
		float size = a_size * a_height;
		float halfSize = size * 0.5f;
		float x = Mathf.Sin(m_angle * ((float)Math.PI / 180f)) * (halfWidth - halfSize) * a_screenRadius;
		float y = Mathf.Cos(m_angle * ((float)Math.PI / 180f)) * (halfHeight - halfSize) * a_screenRadius;
		// Without a UI element the result moves to a corner origin with y pointing down.
		if (m_uiElement == null)
		{
			x += halfWidth;
			y = 0f - y + halfHeight;
		}
		return new Rect(x - halfSize, y - halfSize, size, size);
	}
}
