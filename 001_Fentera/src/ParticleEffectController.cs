/*
 * Visual effect that plays the particle systems under its object, optionally after a start delay.
 * It is done once the minimum duration has passed after the delay, every tracked system has died
 * or been deactivated, and the base class agrees. OnEnable fills m_activeParticleSystems, IsDone
 * prunes it and OnDisable clears it. Init binds mesh-shaped emitters to a renderer under the
 * parent. PreSimulate and Simulate step the systems by hand; a jump restarts each system and then
 * advances it by the step.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleEffectController : EffectController
{
	[SerializeField]
	private float m_minimumDuration;

	[SerializeField]
	private float m_startDelay;

	[SerializeField]
	private bool m_resetParticleSystemsOnInit;

	/// <summary>
	/// Found on the first enable and reused afterwards.
	/// </summary>
	private ParticleSystem[] m_childParticleSystems;

	private List<ParticleSystem> m_activeParticleSystems = new List<ParticleSystem>();

	private float m_time;

	private bool m_enabled;

	private bool m_waitingToStart;

	public float MinimumDuration
	{
		get => m_minimumDuration;
		set => m_minimumDuration = value;
	}

	public override bool IsDone
	{
		get
		{
			if (m_waitingToStart)
			{
				return false;
			}
			if (m_enabled && Time.time - m_time >= m_minimumDuration)
			{
				// Walks backwards so RemoveAt does not skip the next entry.
				for (int i = m_activeParticleSystems.Count - 1; i >= 0; i--)
				{
					ParticleSystem particleSystem = m_activeParticleSystems[i];
					// The Unity null check also treats a destroyed system as null, so it is
					// reported as not alive and pruned below.
					bool isAlive = particleSystem != null && !particleSystem.isStopped && (particleSystem.particleCount > 0 || particleSystem.emission.enabled);
					if (!isAlive || !particleSystem.gameObject.activeInHierarchy)
					{
						m_activeParticleSystems.RemoveAt(i);
					}
				}
				bool hasActiveSystems = m_activeParticleSystems.Count > 0;
				return !hasActiveSystems && base.IsDone;
			}
			return false;
		}
	}

	public override void Init(EffectInstance a_effectInstance, Effect.Attachment a_attachment, Model a_model, EffectContext? a_context)
	{
		base.Init(a_effectInstance, a_attachment, a_model, a_context);
		// Only systems already listed by OnEnable are set up, so the controller must be enabled
		// before Init.
		for (int i = 0; i < m_activeParticleSystems.Count; i++)
		{
			if (m_resetParticleSystemsOnInit)
			{
				m_activeParticleSystems[i].Clear();
			}
			ParticleSystem.ShapeModule shape = m_activeParticleSystems[i].shape;
			if (!shape.enabled)
			{
				continue;
			}
			// A mesh-based shape with no matching renderer under the parent gets its emission
			// turned off, so it stops emitting and IsDone can later prune it.
			if (shape.shapeType == ParticleSystemShapeType.SkinnedMeshRenderer)
			{
				SkinnedMeshRenderer skinnedMeshRenderer = base.transform.parent.GetComponentInChildren<SkinnedMeshRenderer>();
				if ((bool)skinnedMeshRenderer)
				{
					shape.skinnedMeshRenderer = skinnedMeshRenderer;
					continue;
				}
				ParticleSystem.EmissionModule emission = m_activeParticleSystems[i].emission;
				emission.enabled = false;
			}
			else if (shape.shapeType == ParticleSystemShapeType.MeshRenderer)
			{
				MeshRenderer meshRenderer = base.transform.parent.GetComponentInChildren<MeshRenderer>();
				if ((bool)meshRenderer)
				{
					shape.meshRenderer = meshRenderer;
					continue;
				}
				ParticleSystem.EmissionModule emission2 = m_activeParticleSystems[i].emission;
				emission2.enabled = false;
			}
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// With a delay, the minimum duration counts from when the systems start; DelayedEnable
		// resets m_time then.
		m_time = Time.time + m_startDelay;
		SetupSystems();
		m_enabled = true;
		m_waitingToStart = false;
		if (m_startDelay > 0f)
		{
			m_waitingToStart = true;
			for (int i = 0; i < m_childParticleSystems.Length; i++)
			{
				// Deactivating the child objects keeps them from playing until DelayedEnable turns
				// them back on.
				m_childParticleSystems[i].gameObject.SetActive(value: false);
			}
			Invoke("DelayedEnable", m_startDelay);
		}
	}

	private void DelayedEnable()
	{
		m_time = Time.time;
		m_waitingToStart = false;
		for (int i = 0; i < m_childParticleSystems.Length; i++)
		{
			m_childParticleSystems[i].gameObject.SetActive(value: true);
		}
	}

	protected override void OnDisable()
	{
		CancelInvoke("DelayedEnable");
		// Clearing here keeps the next OnEnable's AddRange from adding duplicates.
		m_activeParticleSystems.Clear();
		m_enabled = false;
		m_waitingToStart = false;
		base.OnDisable();
	}

	public override void PreSimulate(float a_time, float a_dt, bool a_playing, bool a_jump)
	{
		base.PreSimulate(a_time, a_dt, a_playing, a_jump);
		if (!a_jump)
		{
			for (int i = 0; i < m_activeParticleSystems.Count; i++)
			{
				ParticleSystem particleSystem = m_activeParticleSystems[i];
				// withChildren is false because every child system is in the list and is stepped
				// on its own.
				particleSystem.Simulate(a_dt, withChildren: false, restart: false, fixedTimeStep: false);
			}
			return;
		}
		for (int j = 0; j < m_activeParticleSystems.Count; j++)
		{
			ParticleSystem particleSystem2 = m_activeParticleSystems[j];
			// A jump restarts each system at time zero; Simulate then advances it by a_dt, so it
			// reaches the new time from scratch.
			particleSystem2.Simulate(0f, withChildren: false, restart: true, fixedTimeStep: false);
		}
	}

	public override void Simulate(float a_time, float a_dt, bool a_playing, bool a_jump)
	{
		base.Simulate(a_time, a_dt, a_playing, a_jump);
		if (a_jump)
		{
			for (int i = 0; i < m_activeParticleSystems.Count; i++)
			{
				ParticleSystem particleSystem = m_activeParticleSystems[i];
				particleSystem.Simulate(a_dt, withChildren: false, restart: false, fixedTimeStep: false);
			}
		}
	}

	private void SetupSystems()
	{
		if (m_childParticleSystems == null)
		{
			m_childParticleSystems = GetComponentsInChildren<ParticleSystem>();
		}
		m_activeParticleSystems.AddRange(m_childParticleSystems);
	}

	public override EffectChannel Channel()
	{
		return EffectChannel.Visual;
	}
}
