/*
 * Holds the scene's start screen UI and addon content UI, exposing them through a static Instance
 * set in Awake and cleared in OnDestroy.
 */
using UnityEngine;

public class StartScreenHelper : MonoBehaviour
{
	private static StartScreenHelper m_instance;

	[SerializeField]
	private StartScreenUI m_startScreenUI;

	[SerializeField]
	private AddonContentUI m_addonContentUI;

	public static StartScreenHelper Instance
	{
		get
		{
			return m_instance;
		}
	}

	public StartScreenUI StartScreen
	{
		get
		{
			return m_startScreenUI;
		}
	}

	public AddonContentUI AddonContent
	{
		get
		{
			return m_addonContentUI;
		}
	}

	private void Awake()
	{
		m_instance = this;
	}

	private void OnDestroy()
	{
		m_instance = null;
	}
}
