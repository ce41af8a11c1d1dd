/*
 * Shows an encounter card's fame rating as an icon and a text line; other card types leave both
 * unchanged.
 */
using UnityEngine;

public class CardInfoFame : CardInfoComponent
{
	[SerializeField]
	private UISprite m_fameSprite;

	[SerializeField]
	private string m_fameIconSpriteName;

	[SerializeField]
	private UILabel m_description;

	[SerializeField]
	private StringLink m_fameString;

	public override void SetCard(Card a_card, CardInfoPanel a_cardInfoPanel)
	{
		EncounterCard encounterCard = a_card as EncounterCard;
		if (encounterCard != null)
		{
			// The sprite name is the configured base name, an underscore and the rating, so a
			// rating of 3 gives the base name followed by _3.
			m_fameSprite.spriteName = m_fameIconSpriteName + "_" + encounterCard.FameRating;
			LocalStringLibrary stringLibrary = UIManager.StringLibrary;
			UIUtils.SetLabelText(m_description, m_fameString, stringLibrary, null, m_fameString, encounterCard.FameRating);
		}
	}
}
