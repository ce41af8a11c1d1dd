/*
 * Holds the display settings and spawn context for one spawned AI creature. Init must run before
 * Ref or Spawner are read. OnSpawned syncs the ragdoll muscles from the current pose, but only
 * once the model's PuppetMaster has finished initiating.
 */
using UnityEngine;
using RootMotion.Dynamics;

public class AI : MonoBehaviour 
{
	public enum HealthBarSize
	{
		None,
		Small,
		Medium,
		Large
	}

	[SerializeField]
	private HealthBarSize	m_healthBarSizeOverride = HealthBarSize.None;

	[SerializeField]
	private Texture mTexture = null;

	[SerializeField]
	private Indicator m_indicator = null;

	// Cached at Runtime
	private	AIRef				m_ref				= null;

	private	AISpawner			m_spawner			= null;
	public AIRef Ref
	{
		get
		{
			return m_ref;
		}
	}
	public AISpawner Spawner
	{
		get
		{
			return m_spawner;
		}
	}

	public HealthBarSize HealthBarSizeOverride
	{
		get
		{
			return m_healthBarSizeOverride;
		}
	}

	public Texture PortraitIconTexture
	{
		get
		{
			return mTexture;
		}
	}

	private	HealthBar			m_healthBar			= null;
	public HealthBar HealthBar
	{
		get
		{
			return m_healthBar;
		}
		set
		{
			m_healthBar = value;
		}
	}

	public Indicator Indicator
	{
		get
		{
			return m_indicator;
		}
	}

	public void Init( AIRef a_ref, AISpawner a_spawner )
	{
		m_ref			= a_ref;
		m_spawner		= a_spawner;
		// Init drops any health bar assigned earlier, so the bar stays null until something sets
		// it again through the HealthBar setter.
		m_healthBar		= null;
	}

	public void OnSpawned()
	{
		AIController ai = GetComponent<AIController>();
		if (ai != null)
		{
			Model model = ai.Model;
			if (model != null)
			{
				PuppetMaster puppet = model.PuppetMaster;
				if (puppet != null)
				{
					// Each missing link in the chain from AIController to Model to PuppetMaster
					// makes this skip silently. Muscles are read only after the puppet is
					// initiated.
					if (puppet.initiated)
					{
						for (int i = 0; i < puppet.muscles.Length; ++i)
						{
							Muscle muscle = puppet.muscles[i];
							muscle.Read();
						}
					}
				}
			}
		}
	}
}
