/*
 * Fills one gift vote option card. Assigning VoteOption sets the name, a signed amount, an icon
 * picked by keyword, and gain or pain colors, then resets the percentage. Set updates that
 * percentage as votes come in.
 */
using System;
using System.Linq;
using UnityEngine;

public class UITwitchGiftOption : MonoBehaviour
{
	[SerializeField]
	private UILabel m_name;

	[SerializeField]
	private UILabel m_votes;

	[SerializeField]
	private UILabel m_typeLabel;

	[SerializeField]
	private UISprite m_typeBackground;

	[SerializeField]
	private UISprite m_typeIcon;

	[SerializeField]
	private KeywordSprite[] m_typeIconKeywordSprites;

	[SerializeField]
	private string m_typeBackgroundGainSprite = "gui_twitch_banner_gain";

	[SerializeField]
	private string m_typeBackgroundPainSprite = "gui_twitch_banner_pain";

	[SerializeField]
	private Color m_typeGainColor = Color.green;

	[SerializeField]
	private Color m_typePainColor = Color.red;

	public TwitchManager.VoteOption VoteOption
	{
		set
		{
			m_name.text = value.Id;

			// Data must be a TwitchGiftHandler.Option, since the next lines read its Amount and
			// Keyword.
			TwitchGiftHandler.Option giftOption = value.Data as TwitchGiftHandler.Option;
			// Mathf.Sign returns 1 for zero, so an amount of 0 shows "+0" and an amount of -3
			// shows "-3".
			m_typeLabel.text = (Mathf.Sign(giftOption.Amount) > 0f ? "+" : "-") + Mathf.Abs(giftOption.Amount);
			// First throws if no entry in m_typeIconKeywordSprites has this keyword.
			m_typeIcon.spriteName = m_typeIconKeywordSprites.First(s => s.Keyword == giftOption.Keyword).Sprite;

			switch (value.Card.CardType)
			{
				case CardType.Gain:
					{
						m_typeBackground.spriteName = m_typeBackgroundGainSprite;
						m_typeIcon.color = m_typeGainColor;
						break;
					}
				case CardType.Pain:
					{
						m_typeBackground.spriteName = m_typeBackgroundPainSprite;
						m_typeIcon.color = m_typePainColor;
						break;
					}
				// Only Gain and Pain cards are supported, so any other type throws.
				default: throw new NotSupportedException();
			}

			Set(0, 0);
		}
	}

	public void Set(int a_count, int a_total)
	{
		string votes = "-";
		if (a_total > 0)
		{
			// Floors the share, so 2 of 3 votes gives 66%, while a total of 0 keeps "-".
			votes = Mathf.FloorToInt(((float)a_count / (float)a_total) * 100f) + "%";
		}
		m_votes.text = votes;
	}

	[Serializable]
	public class KeywordSprite
	{
		public Keyword Keyword;
		public string Sprite;
	}
}
