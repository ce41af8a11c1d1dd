using UnityEngine;
using System.Linq;

public class AchievementLoader : MonoBehaviour
{
	// ------------------------------------------------------------------------
	public delegate void AchievementsLoadedDelegate();
	
	// Note: Use this to load achievements and feed them from the inspector.
	// This makes this object easier to control for each game play that goes 
	//to the same achievement manager
	[SerializeField]
	private Achievement[] m_achievements;
	
	// Instances created from the prefabs above when the achievements are loaded.
	private Achievement[] m_instancedAchievements= null;

	// ------------------------------------------------------------------------
	public static AchievementsLoadedDelegate OnAchievementsLoaded = null;

	// ------------------------------------------------------------------------
	public Achievement[] Achievements 
	{
		get
		{
			// This stays null until Start has run, and always stays null in a dev run.
			return m_instancedAchievements;
		}
	}
	public Achievement[] AchievementPrefabs
	{
			get
			{
					return m_achievements;
			}
			set
			{
					m_achievements = value;
			}
	}
	// ------------------------------------------------------------------------
	void Start ()
	{
		LoadAchievements();
	}

	// ------------------------------------------------------------------------
	//Add the dev run check so it won't load up achievement in dev run
	void LoadAchievements()
	{
		//Dev Run, dont generate achievement
		if (Game.IsDevRun)
			return;
		
		// Slots for missing templates stay null, so each instance keeps the same index as its
		// template.
		m_instancedAchievements = new Achievement[m_achievements.Length];
		for (int i = 0; i < m_achievements.Length; i++) 
		{
			//If we are missing one of our achievements, do not crash.
			if (m_achievements[i] == null)
				continue;
			
			// Each instance is parented under this object, so its lifetime follows this loader.
			Achievement ach = ObjectUtils.Instantiate<Achievement>(m_achievements[i], this.transform, true);
			ach.Load();			
			m_instancedAchievements [i] = ach;

		}

		// Raised only after every instance has loaded. In a dev run it is never raised.
		if (OnAchievementsLoaded != null)
			OnAchievementsLoaded();
	}

	// ------------------------------------------------------------------------
	public int GetAchievementCount()
	{
		return m_instancedAchievements.Length;
	}
	
	// ------------------------------------------------------------------------
	public Achievement GetAchievementFromBaseId( string baseId )
	{
		// Gives null when no id matches. With duplicate ids, the first by position wins.
		return m_instancedAchievements.FirstOrDefault (ach => ach != null && ach.Id == baseId);
	}

	// ------------------------------------------------------------------------
	//Get the achievement based on the index
	public Achievement GetAchievement( int index )
	{
		// An out-of-range index gives null instead of throwing.
		if(index >= m_instancedAchievements.Length || index < 0)
		{
			return null;
		}
		return m_instancedAchievements[index];
	}
	
	// ------------------------------------------------------------------------
	public void RefreshStats ()
	{
		
	}
	
	// ------------------------------------------------------------------------
	/// <summary>
	/// Marks every achievement, unlocked or not, as locked and reloads it
	/// </summary>
	public void ResetAchievements()
	{
			foreach(Achievement ach in m_instancedAchievements)
			{
					if (ach == null)
						continue;
					ach.IsUnlocked = false;
					ach.Load();
			}
	}
	
	// ------------------------------------------------------------------------
	// This unloads every achievement.
	public void UnloadAllAchievements()
	{
		foreach(Achievement ach in m_instancedAchievements)
		{
			if (ach != null)
				ach.Unload();
		}
		
	}
	
	// ------------------------------------------------------------------------
	public void UnloadCompletedAchievements()
	{
		foreach(Achievement ach in m_instancedAchievements)
		{
			// Locked achievements stay loaded. Only unlocked ones are unloaded.
			if (ach == null || ach.IsUnlocked == false)
				continue;
			
			ach.Unload();
		}
	}

	// ------------------------------------------------------------------------
	public void InitialCheckCompletion()
	{
		foreach(Achievement ach in m_instancedAchievements)
		{
			if (ach != null)
				ach.InitialCheckCompletion();
		}
	}
}
