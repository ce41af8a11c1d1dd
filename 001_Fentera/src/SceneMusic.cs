/*
 * Sets the scene's music by replacing the MusicManager stack once the manager exists. It swaps to
 * m_levelOut when the game enters a GameState_Level_Out state or when TriggerLevelOut is called.
 */
using System.Collections;
using UnityEngine;

public class SceneMusic : MonoBehaviour
{
	[SerializeField]
	private SoundSet m_soundSet;

	[SerializeField]
	private SoundSet m_levelOut;

	public SoundSet SoundSet
	{
		get
		{
			return m_soundSet;
		}
		set
		{
			m_soundSet = value;
		}
	}

	private IEnumerator Start()
	{
		// Waits frame by frame because MusicManager may not have run Awake yet.
		while (MusicManager.Instance == null)
		{
			yield return null;
		}
		MusicManager.Instance.Replace(m_soundSet);
		if (m_levelOut)
		{
			m_levelOut.Init();
		}
	}

	private void OnEnable()
	{
		// Subscribes only if Game.Instance already exists when enabled; OnDisable removes the same
		// handler.
		if ((bool)(Object)Game.Instance)
		{
			Game instance = Game.Instance;
			instance.OnGameStateEntered = (Game.GameStateDelegate)System.Delegate.Combine(instance.OnGameStateEntered, new Game.GameStateDelegate(OnGameStateEntered));
		}
	}

	private void OnDisable()
	{
		if ((bool)(Object)Game.Instance)
		{
			Game instance = Game.Instance;
			instance.OnGameStateEntered = (Game.GameStateDelegate)System.Delegate.Remove(instance.OnGameStateEntered, new Game.GameStateDelegate(OnGameStateEntered));
		}
	}

	public void OnGameStateEntered(GameState a_gameState)
	{
		if (m_levelOut != null && a_gameState is GameState_Level_Out)
		{
			MusicManager.Instance.Replace(m_levelOut);
		}
	}

	public void TriggerLevelOut()
	{
		if (m_levelOut != null)
		{
			Debug.Log("Triggering Out Music");
			MusicManager.Instance.Replace(m_levelOut);
		}
	}
}
