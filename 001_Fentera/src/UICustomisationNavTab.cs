/*
 * A navigation tab that is shown and selectable only when the challenge manager allows customising
 * on the map. It shows a notification ping when the player owns more customisation cards than the
 * profile records as viewed. Both are re-evaluated each time the tab is enabled.
 */
using UnityEngine;
using Fentera.Data;

public class UICustomisationNavTab : UINavTab
{
	[SerializeField] private string m_unlockedSpriteName;
	[SerializeField] private StringLink m_tabLabel;

	private bool m_locked;

	public override bool Locked {get {return m_locked;}}

	public StringLink Title {get {return m_tabLabel;}}

	private void OnEnable()
	{
		Set();
		UpdateNotification();
	}

	private void UpdateNotification()
	{
		// Any missing singleton, profile or card set turns the ping off.
		if(ProfileManager.Instance != null && ProfileManager.Instance.Profile != null &&
		   Player.Instance != null && Player.Instance.CustomisationCardSet != null)
		{
			KeyData profileKeyData = ProfileManager.Instance.Profile.KeyData;
			int numCustomisationsViewed = profileKeyData.GetInt(UICustomisation.NUM_CUSTOMISATION_CARDS);
			int numCustomisationsOwned = Player.Instance.CustomisationCardSet.Cards.Count;

			// For example, 5 cards owned and 3 viewed shows the ping; 3 owned and 3 viewed does
			// not.
			DisplayNotificationPing = numCustomisationsOwned > numCustomisationsViewed;
		}
		else
		{
			DisplayNotificationPing = false;
		}
	}

	public override void Set()
	{
		// Stays locked and hidden when no ChallengeManager instance exists.
		m_locked = true;
		ChallengeManager challengeManager = ChallengeManager.Instance;
		if(challengeManager != null)
		{
			m_locked = !challengeManager.CanCustomiseOnMap();
		}

		if(m_locked)
		{
			gameObject.SetActive(false);
			Selectable.enabled = false;
		}
		else
		{
			gameObject.SetActive(true);
			Selectable.enabled = true;
		}

		// SetSprite reads Locked, so when locked the icon is disabled and the sprite name is not
		// applied.
		SetSprite(m_unlockedSpriteName);

		base.Set();
	}
}
