/*
 * Shows Twitch messages: while enabled it follows TwitchManager's show and hide message events,
 * writing the text and auto-showing the panel, or auto-hiding it.
 */
using UnityEngine;

public class UITwitchMessage : MonoBehaviour
{
	[SerializeField]
	private Transition m_transition;

	[SerializeField]
	private UILabel m_label;

	private void OnEnable()
	{
		m_transition.SetMenuShow();

		TwitchManager manager = TwitchManager.Instance;
		if (manager != null)
		{
			manager.OnShowMessage += OnShowMessage;
			manager.OnHideMessage += OnHideMessage;
		}
	}

	private void OnDisable()
	{
		m_transition.SetMenuHide();

		TwitchManager manager = TwitchManager.Instance;
		if (manager != null)
		{
			manager.OnShowMessage -= OnShowMessage;
			manager.OnHideMessage -= OnHideMessage;
		}
	}

	private void OnShowMessage(TwitchManager.Message a_message)
	{
		m_label.text = a_message.Text;
		m_transition.SetAutoShow();
	}

	private void OnHideMessage(TwitchManager.Message a_message)
	{
		// The message argument is ignored, so any hide event hides whatever text is shown.
		m_transition.SetAutoHide(false);
	}
}
