using UnityEngine;

/// <summary>
/// Caches an instance's particle systems, lights and UI rects once in Init, so reuse does not
/// search children again.
/// </summary>
public class PoolItem : MonoBehaviour
{
    UnityEngine.Object m_prefab;
	ParticleSystem[] m_particleSystems;
	Light[] m_lights;
	UIRect[] m_uiRects;

	public UnityEngine.Object Prefab
    {
        get { return m_prefab; }
        set { m_prefab = value; }
    }

	bool UIRectsInPool
	{
		set
		{
			if (m_uiRects != null)
			{
				for (int i = 0; i < m_uiRects.Length; i++)
				{
					UIRect rect = m_uiRects[i];

					if (rect != null)
					{
						rect.InPool = value;
					}
				}
			}
		}
	}

    public void Init()
	{
		ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();
		Light[] lights = GetComponentsInChildren<Light>();
		// UI rects include inactive children. Particle systems and lights are found only on
		// objects active at Init.
		UIRect[] uiRects = GetComponentsInChildren<UIRect>(true);

		// Empty results are stored as null, so the loops below skip them.
		m_particleSystems = particleSystems.Length == 0 ? null : particleSystems;
		m_lights = lights.Length == 0 ? null : lights;
		m_uiRects = uiRects.Length == 0 ? null : uiRects;
    }

	public void Free()
	{
		UIRectsInPool = true;

		// Without a manager or prefab, the object is only flagged as pooled and stays active. The
		// manager's indexer creates a pool if none exists for the prefab.
		if (PoolManager.Instance && m_prefab)
		{
			var pool = PoolManager.Instance[m_prefab];
			if (pool)
			{
				pool.Free(gameObject);
			}
		}
	}

	public void OnReuse()
	{
		UIRectsInPool = false;

		if (m_particleSystems != null)
		{
			for (int i = 0; i < m_particleSystems.Length; i++)
			{
				ParticleSystem ps = m_particleSystems[i];

				// First, we need to reenable emission so the particles can play
				// again.
				var emission = ps.emission;
				emission.enabled = true;

				// Then, we need to stop it so that the next Play call starts
				// from scratch.
				if (!ps.isStopped)
				{
					ps.Stop(false);
				}

				ps.Clear(false);

				// And finally we can play it again.
				ps.Play(false);
			}
		}

		if (m_lights != null)
		{
			for (int i = 0; i < m_lights.Length; i++)
			{
				Light light = m_lights[i];

				light.enabled = true;
			}
		}
	}

}
