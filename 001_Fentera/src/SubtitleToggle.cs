/*
 * Toggles UIManager.ShowSubs and shows the matching on or off string on the label. Selecting the
 * button, or pressing left or right on it, flips the setting.
 */
using UnityEngine;

[RequireComponent(typeof(UISelectable))]
public class SubtitleToggle : MonoBehaviour
{
	[SerializeField]
	private UILabel m_label;

	[SerializeField]
	private StringLink m_onString;

	[SerializeField]
	private StringLink m_offString;

	private void Awake()
	{
		UISelectable component = GetComponent<UISelectable>();
		component.OnNavigateEvent += Navigate;
		component.SelectAction = delegate
		{
			OnClickAction();
		};
	}

	private void Start()
	{
		// Set in Start from the current setting, so the label shows ShowSubs before any input.
		SetLabel(UIManager.Instance.ShowSubs);
	}

	private void OnClickAction()
	{
		UIManager instance = UIManager.Instance;
		instance.ShowSubs = !instance.ShowSubs;
		SetLabel(instance.ShowSubs);
	}

	private void SetLabel(bool a_showSubs)
	{
		StringLink stringLink = ((!a_showSubs) ? m_offString : m_onString);
		UIUtils.SetLabelText(m_label, stringLink, UIManager.StringLibrary);
	}

	private void Navigate(InputButton a_inputButton)
	{
		switch (a_inputButton)
		{
		case InputButton.Left:
		case InputButton.Right:
			OnClickAction();
			break;
		}
	}
}
