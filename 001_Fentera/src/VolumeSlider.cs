/*
 * Binds a slider to one sound channel's volume, optionally mirrors it to a second channel, and
 * lets Left and Right navigation input step the slider. Start copies the first channel's volume
 * into the slider before it registers OnChange, so that first assignment is not written back to
 * the channels.
 */
using UnityEngine;

public class VolumeSlider : MonoBehaviour
{
	[SerializeField]
	private SoundChannel.Type m_channelType;

	[SerializeField]
	private SoundChannel.Type m_secondChannelType;

	[SerializeField]
	private UISlider m_slider;

	private SoundChannel m_channel;
	private SoundChannel m_secondChannel;

	public UISelectable Selectable
	{
		get
		{
			return GetComponent<UISelectable>();
		}
	}

	private void Start()
	{
		Selectable.OnNavigateEvent += Navigate;

		m_channel = SoundManager.Instance.GetChannelByType(m_channelType);
		m_slider.value = m_channel.Volume;
		// Picking the same type for both fields means only one channel is driven.
		if (m_secondChannelType != m_channelType)
		{
			m_secondChannel = SoundManager.Instance.GetChannelByType(m_secondChannelType);
		}
		else
		{
			m_secondChannel = null;
		}

		EventDelegate.Add(m_slider.onChange, OnChange);
	}

	private void OnChange()
	{
		m_channel.Volume = m_slider.value;
		if (m_secondChannel != null)
		{
			m_secondChannel.Volume = m_slider.value;
		}
	}

	private void Navigate(InputButton a_inputButton)
	{
		switch (a_inputButton)
		{
			case InputButton.Left:
			{
				// Forwards an arrow key to the slider's own OnKey handler, so navigation moves it
				// as a keyboard press would.
				m_slider.SendMessage("OnKey", KeyCode.LeftArrow);
				break;
			}
			case InputButton.Right:
			{
				m_slider.SendMessage("OnKey", KeyCode.RightArrow);
				break;
			}
		}
	}
}
