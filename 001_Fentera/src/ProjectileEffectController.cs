/*
 * Visual effect that launches pooled projectiles on a time schedule, from the context transform
 * toward this controller's transform. It is done once every scheduled burst has fired, every
 * projectile has reported its end, and the base class agrees.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProjectileEffectController : EffectController
{
	[Serializable]
	public class ProjectileSpawns
	{
		public float time;

		public int amount;
	}

	[SerializeField]
	private ProjectileEffect m_prefab;

	[SerializeField]
	private ProjectileSpawns[] m_spawns;

	private List<ProjectileEffect> m_projectiles = new List<ProjectileEffect>();

	private EffectContext m_context;

	private Transform m_destination;

	private float m_startTime;

	private int m_spawnIndex;

	public override bool IsDone => m_spawnIndex >= m_spawns.Length && m_projectiles.Count == 0 && base.IsDone;

	protected override void OnEnable()
	{
		base.OnEnable();
		m_spawnIndex = 0;
		m_startTime = Time.time;
	}

	private void Update()
	{
		if (m_spawnIndex >= m_spawns.Length)
		{
			return;
		}
		ProjectileSpawns projectileSpawns = m_spawns[m_spawnIndex];
		// Only the current entry is checked, one per frame, so entries must be in ascending time
		// order; an entry at 0.5 fires on the first frame more than 0.5 seconds after enabling.
		if (projectileSpawns.time < Time.time - m_startTime)
		{
			int amount = projectileSpawns.amount;
			Vector3 position = m_context.Transform.position;
			Quaternion rotation = m_context.Transform.rotation;
			Pool pool = PoolManager.Instance[m_prefab];
			for (int i = 0; i < amount; i++)
			{
				ProjectileEffect projectileEffect = pool.Get(position, rotation) as ProjectileEffect;
				projectileEffect.Init(m_destination);
				// The handler unsubscribes itself, so a pooled projectile that is reused later
				// does not report back twice.
				projectileEffect.OnDestroyed += OnProjectileDestroyed;
				m_projectiles.Add(projectileEffect);
			}
			m_spawnIndex++;
		}
	}

	private void OnProjectileDestroyed(ProjectileEffect a_projectile)
	{
		a_projectile.OnDestroyed -= OnProjectileDestroyed;
		m_projectiles.Remove(a_projectile);
	}

	public override void Init(EffectInstance a_effectInstance, Effect.Attachment a_attachment, Model a_model, EffectContext? a_context)
	{
		base.Init(a_effectInstance, a_attachment, a_model, a_context);
		m_destination = base.transform;
		// a_context must have a value, or Value throws.
		m_context = a_context.Value;
	}

	public override EffectChannel Channel()
	{
		return EffectChannel.Visual;
	}
}
