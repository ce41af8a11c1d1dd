/*
 * Turns its GameObject on or off from an integer flag in the player profile's key data. The flag
 * is checked on first load and again after every profile save. Deactivating the object doesn't
 * destroy it, so it stays subscribed and can turn itself back on after a later save.
 */
using UnityEngine;

public class ProfileKeyDataDependency : MonoBehaviour
{
	[SerializeField] string m_valueKey = "SETTING_ENABLED";
	[SerializeField] bool m_defaultToEnabled = true;

	private System.Action m_onLoadCompletedHandler;

	void Start()
	{
		ProfileManager.Instance.OnSaveComplete += AssessDependency;
		if( ProfileManager.Instance.Profile != null )
		{
			AssessDependency();
		}
		else
		{
			// The handler is declared before it is assigned so the lambda can unsubscribe itself
			// after the first load. It is kept in a field so OnDestroy can remove it if the load
			// never arrives.
			System.Action onLoadCompletedHander = null;
			onLoadCompletedHander = () =>
			{
				ProfileManager.Instance.OnLoadComplete -= onLoadCompletedHander;
				AssessDependency();
			};
			ProfileManager.Instance.OnLoadComplete += onLoadCompletedHander;
			m_onLoadCompletedHandler = onLoadCompletedHander;
		}
	}

	private void OnDestroy()
	{
		if( ProfileManager.Instance )
		{
			ProfileManager.Instance.OnSaveComplete -= AssessDependency;
			if( m_onLoadCompletedHandler != null )
			{
				ProfileManager.Instance.OnLoadComplete -= m_onLoadCompletedHandler;
			}
		}
	}

	/// <summary>
	/// A missing key falls back to m_defaultToEnabled. Otherwise any nonzero value enables the
	/// object: 0 hides it, while 1 or 2 shows it. The default given to GetInt is the bool converted
	/// to 1 or 0.
	/// </summary>
	private void AssessDependency()
	{
		if( !ProfileManager.Instance.Profile.KeyData.HasIntKey( m_valueKey ) )
		{
			gameObject.SetActive( m_defaultToEnabled );
			return;
		}

		bool enabled = System.Convert.ToBoolean( ProfileManager.Instance.Profile.KeyData.GetInt( m_valueKey, System.Convert.ToInt16( m_defaultToEnabled ) ) );
		gameObject.SetActive( enabled );
	}
}
