/*
 * Moves a shared set of objects between four card-particle controllers for the boss battle: two
 * orbits, a structure and a throne orbit. Awake registers each controller's force and start-pose
 * handler. Init must supply the objects before any Orbit or Send call, because every one of those
 * calls loops over that list. The calls then move the objects from one controller to another.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardParticleManagerBossBattle : MonoBehaviour
{
	[ System.Serializable ]
	public class CardParticleData
	{
		public CardParticleObjectController controller;
		public Fentera.Particles.Forces.CardParticleBaseForce force;
	}

	// Members.
	[ SerializeField ] private CardParticleData m_orbit = null;
	[ SerializeField ] private CardParticleData m_structure = null;
	[ SerializeField ] private CardParticleData m_orbitBadEnd = null;
	[ SerializeField ] private CardParticleData m_orbitThrone = null;

	[ SerializeField ] private Collider m_collider;

	/// <summary>
	/// Set by Init and shared by every Orbit and Send method; the same objects are moved between
	/// controllers.
	/// </summary>
	private List<GameObject> m_objects;

	private Coroutine m_followTargetTransform;

	// Methods.

	private void Awake()
	{
		// Each force is added to its own controller's world. The added-object handler makes new
		// particles start at their object's current pose.
		m_orbit.controller.CardParticleWorld.Add( m_orbit.force );
		m_orbit.controller.OnObjectAddedEvent += OnObjectAddedToController;

		m_structure.controller.CardParticleWorld.Add( m_structure.force );
		m_structure.controller.OnObjectAddedEvent += OnObjectAddedToController;

		m_orbitBadEnd.controller.CardParticleWorld.Add( m_orbitBadEnd.force );
		m_orbitBadEnd.controller.OnObjectAddedEvent += OnObjectAddedToController;

		m_orbitThrone.controller.CardParticleWorld.Add( m_orbitThrone.force );
		m_orbitThrone.controller.OnObjectAddedEvent += OnObjectAddedToController;
	}

	public void Init( List<GameObject> a_objects )
	{
		m_objects = a_objects;

		m_orbit.controller.CardParticleWorld.RespawnAllParticles();
		m_structure.controller.CardParticleWorld.RespawnAllParticles();
	}

	public void OrbitObjects( bool a_goodEnding )
	{
		// A good ending places the objects in the normal orbit, which SendObjectsToPoint later
		// empties. A bad ending uses the bad-end orbit, which only SendObjectsToOrbitThrone
		// empties.
		var cardParticleData = a_goodEnding ? m_orbit : m_orbitBadEnd;

		for( int i = 0; i < m_objects.Count; ++i )
		{
			cardParticleData.controller.AddObject( m_objects[ i ] );
		}
	}

	public void SendObjectsToPoint( Transform a_target )
	{
		// Stopping the earlier follow coroutine leaves at most one coroutine driving the structure
		// force.
		if ( m_followTargetTransform != null )
		{
			StopCoroutine( m_followTargetTransform );
		}

		m_structure.force.transform.SetPositionAndRotation( a_target.position, a_target.rotation );

		// MatchTransforms never exits on its own. Only the next call here stops it, or Unity does
		// when this behaviour's object is disabled or destroyed.
		m_followTargetTransform = StartCoroutine( MatchTransforms( m_structure.force.transform, a_target ) );

		for( int i = 0; i < m_objects.Count; ++i )
		{
			CardParticleObjectController.Transfer( m_objects[ i ], m_orbit.controller, m_structure.controller );
		}
	}

	/// <summary>
	/// Moves the objects from the bad-end orbit to the throne orbit.
	/// </summary>
	public void SendObjectsToOrbitThrone() {
		for ( int i = 0; i < m_objects.Count; ++i ) {
			CardParticleObjectController.Transfer( m_objects[ i ], m_orbitBadEnd.controller, m_orbitThrone.controller );
		}
	}

	private IEnumerator MatchTransforms( Transform a_source, Transform a_target )
	{
		while( true )
		{
			a_source.transform.SetPositionAndRotation( a_target.position, a_target.rotation );
			yield return null;
		}
	}

	/// <summary>
	/// Moves the objects from the structure back to the normal orbit. This reverses
	/// SendObjectsToPoint, but the structure force keeps following its last target.
	/// </summary>
	public void SendObjectsToOrbit()
	{
		for( int i = 0; i < m_objects.Count; ++i )
		{
			CardParticleObjectController.Transfer( m_objects[ i ], m_structure.controller, m_orbit.controller );
		}
	}

	/// <summary>
	/// A new particle copies its object's position and rotation, so it starts where the object
	/// already is instead of jumping.
	/// </summary>
	private void OnObjectAddedToController( ref Fentera.Particles.CardParticle a_particle, GameObject a_object )
	{
		a_particle.Position = a_object.transform.position;
		a_particle.Rotation = a_object.transform.rotation;
	}

	private void OnTriggerEnter( Collider a_collider )
	{
	}
}
