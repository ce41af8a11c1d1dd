using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manages surface effects, effect controllers and effect instances.
/// </summary>
public class EffectManager : MonoBehaviour, IGlobalSingleton
{
	private static EffectManager m_instance = null;

	[SerializeField]
	private int m_surfaceEffectCullThreshold = 8;

	private BetterList<SurfaceEffects> m_surfaceEffects = new BetterList<SurfaceEffects>() { comparer = new ObjectUtils.ObjectRefComparer<SurfaceEffects>() };
	private BetterList<SurfaceEffectsInfo> m_orderedSurfaceEffects = new BetterList<SurfaceEffectsInfo>();
	private BetterList<EffectController> m_effectControllers = new BetterList<EffectController>() { comparer = new ObjectUtils.ObjectRefComparer<EffectController>() };
	private List<EffectInstance> m_effectInstances = new List<EffectInstance>();

	public static EffectManager Instance
	{
		get { return m_instance; }
	}

	private void Awake()
	{
		m_instance = this;
	}

	private void OnDestroy()
	{
		m_instance = null;
	}

	private void Update()
	{
		UpdateSurfaceEffects();

		// Update effect controllers.
		for (int i = m_effectControllers.size - 1; i >= 0; --i)
		{
			EffectController effectController = m_effectControllers[i];
			if (effectController.IsDone == true)
			{
				ObjectUtils.Destroy(effectController.gameObject);
				continue;
			}
		}

		// Update effect instances.
		for (int i = m_effectInstances.Count - 1; i >= 0; --i)
		{
			EffectInstance effectInstance = m_effectInstances[i];
			if (effectInstance.CanRemove == true)
			{
				// Effects are stopped or destroyed first, then the instance is detached from its
				// model, then dropped from the list.
				effectInstance.RemoveAll(effectInstance.SourceEffect.ForceDestroyOnRemove);
				effectInstance.Model.Remove(effectInstance);
				m_effectInstances.RemoveAt(i);
			}
		}

	}

	/// <summary>
	/// Adds the specified surface effects.
	/// </summary>
	/// <param name="a_surfaceEffects">The surface effects to add.</param>
	public void Add(SurfaceEffects a_surfaceEffects)
	{
		m_surfaceEffects.Add(a_surfaceEffects);
		// New surface effects start culled until the next Update decides whether they are near
		// enough to be active.
		a_surfaceEffects.IsCulled = true;
	}

	/// <summary>
	/// Removes the specified surface effects.
	/// </summary>
	/// <param name="a_surfaceEffects">The surface effects to remove.</param>
	public void Remove(SurfaceEffects a_surfaceEffects)
	{
		// Clears the flag before removal so the component is not left culled once the manager
		// stops managing it.
		a_surfaceEffects.IsCulled = false;
		m_surfaceEffects.Remove(a_surfaceEffects);
	}

	/// <summary>
	/// Adds the specified effect controller.
	/// </summary>
	/// <param name="a_effectController">The effect controller to add.</param>
	public void Add(EffectController a_effectController)
	{
		m_effectControllers.Add(a_effectController);
	}

	/// <summary>
	/// Removes the specified effect controller.
	/// </summary>
	/// <param name="a_effectController">The effect controller to remove.</param>
	public void Remove(EffectController a_effectController)
	{
		m_effectControllers.Remove(a_effectController);
	}

	/// <summary>
	/// Adds the specified effect instance.
	/// </summary>
	/// <param name="a_effectInstance">The effect instance to add.</param>
	public void Add(EffectInstance a_effectInstance)
	{
		m_effectInstances.Add(a_effectInstance);
	}

	/// <summary>
	/// Removes the specified effect instance.
	/// </summary>
	/// <param name="a_effectInstance">The effect instance to remove.</param>
	public void Remove(EffectInstance a_effectInstance)
	{
		m_effectInstances.Remove(a_effectInstance);
	}

	private void UpdateSurfaceEffects()
	{
		// With no player, distances are measured from the world origin.
		Vector3 playerPosition = Vector3.zero;
		PlayerController playerController = PlayerController.Instance;
		if (object.ReferenceEquals(playerController, null) == false)
		{
			playerPosition = playerController.transform.position;
		}

		float posX = playerPosition.x;
		float posZ = playerPosition.z;

		int count = m_surfaceEffects.size;
		// Culling starts only when there are more surface effects than the threshold; at or below
		// it, all of them stay active.
		if (count > m_surfaceEffectCullThreshold)
		{
			m_orderedSurfaceEffects.Clear();

			for (int i = 0; i < count; ++i)
			{
				SurfaceEffects surfaceEffects	= m_surfaceEffects[i];

				float distanceSq = 0.0f;
				int insertIndex = 0;
				// Entries that ignore culling keep distance zero and go in at index zero, ahead of
				// every distance-sorted entry.
				if (surfaceEffects.IgnoreCulling == false)
				{
					Vector3 position = surfaceEffects.transform.position;
					float dx = position.x - posX;
					float dz = position.z - posZ;
					distanceSq = dx * dx + dz * dz;

					int orderedCount = m_orderedSurfaceEffects.size;
					// Insertion sort on horizontal (XZ) squared distance; an entry goes after
					// others of equal distance, so ties keep their list order.
					for (; insertIndex < orderedCount; ++insertIndex)
					{
						SurfaceEffectsInfo info = m_orderedSurfaceEffects[insertIndex];
						if (info.DistanceSq > distanceSq)
						{
							break;
						}
					}
				}
				m_orderedSurfaceEffects.Insert(insertIndex, new SurfaceEffectsInfo(surfaceEffects, distanceSq));
			}

			for (int i = 0; i < count; ++i)
			{
				// Only the closest threshold entries stay active. With threshold 8 and 10 entries,
				// indices 8 and 9 are culled.
				m_orderedSurfaceEffects[i].SurfaceEffects.IsCulled = (i >= m_surfaceEffectCullThreshold);
			}
		}
		else
		{
			for (int i = 0; i < count; ++i)
			{
				SurfaceEffects surfaceEffects	= m_surfaceEffects[i];
				surfaceEffects.IsCulled			= false;
			}
		}
	}

	public bool HasInstance
	{
		get { return m_instance != null; }
	}

	private struct SurfaceEffectsInfo
	{
		public SurfaceEffects SurfaceEffects;
		public float DistanceSq;

		public SurfaceEffectsInfo(SurfaceEffects a_surfaceEffects, float a_distanceSq)
		{
			SurfaceEffects	= a_surfaceEffects;
			DistanceSq		= a_distanceSq;
		}
	}
}
