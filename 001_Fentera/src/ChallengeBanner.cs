/*
 * Shows the current challenge card's title in a label each time the banner is enabled.
 */
using UnityEngine;

public class ChallengeBanner : MonoBehaviour
{
	[SerializeField]
	private UILabel m_name;

	[SerializeField]
	private UILabel m_description;

	private void OnEnable()
	{
		Card card = Challenge.Instance.Card;
		UIUtils.SetLabelText(m_name, card.Title, card.StringLibrary);
	}
}
