/*
 * Seeds each new particle with its card's current world position and rotation, then lets the base
 * controller handle it.
 */
using Fentera.Particles;
using UnityEngine;

public class AttractCardContainerController : CardParticleContainerController
{
	protected override void OnCardAdded(ref CardParticle a_particle, Card a_card)
	{
		a_particle.Position = a_card.transform.position;
		a_particle.Rotation = a_card.transform.rotation;
		base.OnCardAdded(ref a_particle, a_card);
	}
}
