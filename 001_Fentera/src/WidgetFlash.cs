/*
 * Loops the widget's alpha back and forth between m_from and m_to over m_duration seconds while
 * the component is enabled. Awake sets m_from as the starting alpha.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class WidgetFlash : MonoBehaviour
{
	[SerializeField]
	private float m_duration;

	[SerializeField]
	private float m_from;

	[SerializeField]
	private float m_to;

	private UIWidget m_widget;
	private GoTween m_tween;

	private void Awake()
	{
		m_widget = GetComponent<UIWidget>();
		m_widget.alpha = m_from;
	}

	private void OnEnable()
	{
		// Destroys any earlier tween so that re-enabling does not stack two tweens on alpha.
		if (m_tween != null)
		{
			m_tween.destroy();
		}

		m_tween = Go.to(m_widget, m_duration, new GoTweenConfig().floatProp("alpha", m_to).setIterations(-1, GoLoopType.PingPong));
	}

	private void OnDisable()
	{
		if (m_tween != null)
		{
			m_tween.destroy();
		}
	}
}
