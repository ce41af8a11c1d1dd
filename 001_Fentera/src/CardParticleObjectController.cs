using System.Collections.Generic;

using UnityEngine;

using Fentera;
using Fentera.Particles;

/// <summary>
/// Moves each card object to match the simulated particle at the same index in the particle world,
/// and adds or removes the particle whenever an object is added or removed.
/// </summary>
public class CardParticleObjectController : MonoBehaviour {

	// MEMBERS: EVENTS --------------------------------------------------------

	public delegate void ParticleObjectDelegate(ref CardParticle a_particle, GameObject a_object);

	// MEMBERS: SERIALIZED ----------------------------------------------------

	[SerializeField] private CardParticleWorld m_cardParticleWorld;

	// MEMBERS: DECLARED ------------------------------------------------------

	private List<GameObject> m_objects = new List<GameObject>();

	// ACCESSORS --------------------------------------------------------------

	public CardParticleWorld CardParticleWorld {
		get { return m_cardParticleWorld; }
	}
	public List<GameObject> Objects {
		get { return m_objects; }
	}
	public ParticleObjectDelegate OnObjectAddedEvent;

	// UPDATES ----------------------------------------------------------------

	private void Update() {
		// Object i takes particle i, so both lists must have the same length and order.
		for (int i = 0; i < m_objects.Count; ++i) {
			m_objects[i].transform.SetPositionAndRotation(m_cardParticleWorld.Particles[i].Position, m_cardParticleWorld.Particles[i].Rotation);
		}
	}

	// METHODS ----------------------------------------------------------------

	public static void Transfer(GameObject a_object, CardParticleObjectController a_from, CardParticleObjectController a_to) {

		// Transfer the particle from one object controller to the other.
		CardParticle fromParticle = a_from.RemoveObject(a_object);
		CardParticle toParticle   = a_to.AddObject(a_object);

		// Make sure to transfer the velocity so objects keep moving correctly.
		toParticle.Velocity = fromParticle.Velocity;
		a_to.CardParticleWorld.Particles[a_to.Objects.Count - 1] = toParticle;
	}

	public CardParticle AddObject(GameObject a_object) {

		// Add a card object to the list of objects we are controlling along with a card particle.
		m_objects.Add(a_object);
		m_cardParticleWorld.AddParticle();

		// Call the added event for this object to perform extra operations (such as setting the attractor positions).
		CardParticle lastParticle = m_cardParticleWorld.Particles[m_objects.Count - 1];
		OnObjectAdded(ref lastParticle, a_object);
		// The particle is written back so the hook's changes through the ref parameter are kept in
		// the world's list.
		m_cardParticleWorld.Particles[m_objects.Count - 1] = lastParticle;

		// Return the added object.
		return lastParticle;
	}
	/// <summary>
	/// Subclasses can override this. The base version runs the event only when a handler is set.
	/// </summary>
	protected virtual void OnObjectAdded(ref CardParticle a_particle, GameObject a_object) {
		if (OnObjectAddedEvent != null) {
			OnObjectAddedEvent(ref a_particle, a_object);
		}
	}
	public CardParticle RemoveObject(GameObject a_object) {

		// Remove a card object from the list of objects we are controlling along with a particle.
		int index = m_objects.IndexOf(a_object);
		CardParticle particle = m_cardParticleWorld.Particles[index];
		for (int i = index; i < m_objects.Count - 1; ++i) {
			m_cardParticleWorld.Particles[i] = m_cardParticleWorld.Particles[i + 1];
		}
		m_cardParticleWorld.RemoveParticle();
		m_objects.RemoveRef(a_object);
		return particle;
	}
}
