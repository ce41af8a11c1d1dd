using UnityEngine;
using Fentera.Data;
using Fentera.Platform;

/// <summary>
/// One achievement of the game. Whether it is unlocked is kept in the profile collection's global
/// keys, so it holds across save slots; Load reads it back and an unlocked achievement is reported
/// to the platform.
/// </summary>
public class Achievement : MonoBehaviour
{
	private const string k_keyPrefix = "ACHIEVEMENT_";

	[SerializeField]
	private string m_id;
	[SerializeField]
	private string m_name;
	[SerializeField]
	private string m_steamId;

	private bool m_isUnlocked;
	private bool m_isLoaded;

	/// <summary>
	/// The base id the game looks the achievement up by.
	/// </summary>
	public string Id
	{
		get { return m_id; }
	}

	public string Name
	{
		get { return m_name; }
	}

	/// <summary>
	/// The achievement's API name on Steam.
	/// </summary>
	public string SteamId
	{
		get { return m_steamId; }
	}

	/// <summary>
	/// Setting it on a loaded achievement also stores it, so a reset or an unlock survives the next
	/// Load.
	/// </summary>
	public bool IsUnlocked
	{
		get { return m_isUnlocked; }
		set
		{
			m_isUnlocked = value;

			KeyData keyData = GlobalKeyData;
			if (m_isLoaded && keyData != null)
			{
				keyData.SetInt(k_keyPrefix + m_id, value ? 1 : 0);
			}
		}
	}

	private static KeyData GlobalKeyData
	{
		get
		{
			ProfileManager profileManager = ProfileManager.Instance;
			if (profileManager == null || profileManager.ProfileCollection == null)
			{
				return null;
			}
			return profileManager.ProfileCollection.GlobalKeyData;
		}
	}

	/// <summary>
	/// Reads the stored unlock and starts storing changes; without a profile collection the
	/// achievement keeps its state.
	/// </summary>
	public void Load()
	{
		m_isLoaded = true;

		KeyData keyData = GlobalKeyData;
		if (keyData != null)
		{
			m_isUnlocked = keyData.GetInt(k_keyPrefix + m_id, m_isUnlocked ? 1 : 0) != 0;
		}
	}

	/// <summary>
	/// Stops storing changes until the next Load; the unlocked state is kept.
	/// </summary>
	public void Unload()
	{
		m_isLoaded = false;
	}

	/// <summary>
	/// Reports an achievement that is already unlocked to the platform, so an unlock earned while
	/// the platform could not be told still reaches it.
	/// </summary>
	public void InitialCheckCompletion()
	{
		if (!m_isUnlocked)
		{
			return;
		}

		IPlatform platform = PlatformLocator.GetCurrentPlatform();
		if (platform != null)
		{
			platform.UnlockAchievement(this);
		}
	}
}
